/*
 * Runs example.exe in-process on a sample and a broken file, then checks the printed members and
 * the profiler stub's log. Also checks the out-of-memory message from an engine built without its
 * constructor, and the DllNotFoundException raised when QuaroBex.dll runs without the native
 * library beside it.
 */
using LorriRia.AnubisParser;
using QuaroBex;
using Xunit;

public class Tests
{
	/// <summary>
	/// One writer takes both stdout and stderr, so error lines land in order among the listing.
	/// </summary>
	StringWriter _output = new();

	[Fact]
	public void ParsesEachFileWhileTheProfilerMarksIt()
	{
		// The lone dot inside the block comment must not end the first paragraph. The second
		// paragraph lacks a name and stops parsing, yet field a, found before it, is still listed.
		File.WriteAllText("bad.anubis", "define T a = /*\n.\n*/ 1.\ndefine T = 2.");
		Console.SetOut(this._output);
		Console.SetError(this._output);
		AppDomain.CurrentDomain.ExecuteAssembly("example.exe", ["../../../../example/demo.anubis", "bad.anubis"]);
		Assert.Equal("module demo\n  method fact(Int32 n) : Int32, None, lines 3-8\n  field names : List(String), Public, lines 10-10\n"
			+ "Parsing error for file bad.anubis\nmodule bad\n  field a : T, None, lines 1-3\n", this._output.ToString());
		Assert.EndsWith("startDataCollection\nsetWatermark parse\nmakeSnapshot before\nmakeSnapshot after\n"
			+ "makeSnapshotComparison before → after\nstopDataCollection\n", File.ReadAllText("svlDNMVStub.log"));
	}

	[Fact]
	public void ReportsOutOfMemory()
	{
		Console.SetError(this._output);
		((ParserEngine)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ParserEngine))).DoParse();
		Assert.Equal("Out of memory while parsing file \n", this._output.ToString());
	}

	[Fact]
	public void ThrowsWithoutTheStub()
	{
		string folder = Directory.CreateDirectory("nostub").FullName;
		File.Copy("QuaroBex.dll", folder + "/QuaroBex.dll", true);
		Assert.Throws<DllNotFoundException>(() => AppDomain.CreateDomain(folder, null, folder, null, false).DoCallBack(dnMemoryValidator.startDataCollection));
	}
}
