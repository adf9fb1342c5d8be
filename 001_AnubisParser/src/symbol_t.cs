using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct symbol_t
{
	/// <summary>
	/// Allocates a second GCHandle to the same object, so target and source must each be released
	/// separately.
	/// </summary>
	public unsafe static void CopyHandle(symbol_t* target, symbol_t* source)
	{
		IntPtr intPtr = new IntPtr(*(int*)source);
		IntPtr intPtr2 = (IntPtr)GCHandle.Alloc(((GCHandle)intPtr).Target);
		*(int*)target = intPtr2.ToInt32();
	}

	/// <summary>
	/// Frees the handle and zeroes the slot.
	/// </summary>
	public unsafe static void ReleaseHandle(symbol_t* symbol)
	{
		IntPtr intPtr = new IntPtr(*(int*)symbol);
		((GCHandle)intPtr).Free();
		*(int*)symbol = 0;
	}

}
