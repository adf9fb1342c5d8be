/*
 * Stores a GCHandle to a managed object in a 4-byte symbol, so native parser values can refer to
 * it.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct symbol_t
{
	public unsafe static void CopyHandle(symbol_t* target, symbol_t* source)
	{
		*(int*)target = ((IntPtr)GCHandle.Alloc(((GCHandle)new IntPtr(*(int*)source)).Target)).ToInt32();
	}

	public unsafe static void ReleaseHandle(symbol_t* symbol)
	{
		((GCHandle)new IntPtr(*(int*)symbol)).Free();
		*(int*)symbol = 0;
	}

}
