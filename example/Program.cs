// The IDE host's part.
using ICSharpCode.SharpDevelop.Dom;
using LorriRia.AnubisParser;
using static QuaroBex.dnMemoryValidator;

// Parses each file named in args and prints every module's methods, then its fields, each with its
// type, modifiers and line range. dnMemoryValidator snapshots taken before and after make the
// profiler's comparison cover just the parsing.
startDataCollection();
setWatermark("parse");
makeSnapshot("before");
foreach (string file in args)
	foreach (IClass module in new ParserEngine(File.OpenText(file), file, new DefaultProjectContent()).DoParse().Classes)
	{
		Console.WriteLine("module " + module.FullyQualifiedName);
		foreach (AbstractMember member in module.Methods.Concat<AbstractMember>(module.Fields))
			Console.WriteLine("  {0} : {1}, {2}, lines {3}-{4}", member is DefaultMethod method
				? $"method {member.Name}({string.Join(", ", method.Parameters.Select(p => p.ReturnType.Name + " " + p.Name))})"
				: "field " + member.Name, member.ReturnType.Name, member.Modifiers, member.Region.BeginLine, member.Region.EndLine);
	}
makeSnapshot("after");
makeSnapshotComparison("before → after");
stopDataCollection();
