// Stand-in for the IDE host's code model.
namespace ICSharpCode.SharpDevelop.Dom;

public enum ClassType { Module }

public enum ModifierEnum { None, Public, Sealed }

public interface IProjectContent { }

public class DefaultProjectContent : IProjectContent { }

public struct DomRegion(int beginLine, int beginColumn, int endLine, int endColumn)
{
	public static readonly DomRegion Empty;
	/// <summary>
	/// Only the lines are kept and the columns passed in are dropped, whereas SharpDevelop's
	/// DomRegion also exposes BeginColumn and EndColumn.
	/// </summary>
	public readonly int BeginLine = beginLine, EndLine = endLine;
}

public interface IReturnType
{
	string Name { get; }
}

public class SearchClassReturnType(IProjectContent content, IClass declaringClass, int line, int column, string name, int typeParameterCount) : IReturnType
{
	public string Name { get; } = name;
}

public interface ICompilationUnit
{
	string FileName { get; set; }
	List<IClass> Classes { get; }
	IProjectContent ProjectContent { get; }
}

public class DefaultCompilationUnit(IProjectContent content) : ICompilationUnit
{
	public string FileName { get; set; }
	public List<IClass> Classes { get; } = [];
	public IProjectContent ProjectContent { get; } = content;
}

public interface IClass
{
	string FullyQualifiedName { get; }
	List<DefaultMethod> Methods { get; }
	List<DefaultField> Fields { get; }
}

public class DefaultClass(ICompilationUnit unit, ClassType type, ModifierEnum modifiers, DomRegion region, IClass declaringType) : IClass
{
	public string FullyQualifiedName { get; set; }
	public List<DefaultMethod> Methods { get; } = [];
	public List<DefaultField> Fields { get; } = [];
}

public class DefaultParameter
{
	public string Name;
	public IReturnType ReturnType;
}

public class AbstractMember : DefaultParameter
{
	public ModifierEnum Modifiers;
	public DomRegion Region;
}

public class DefaultField : AbstractMember { }

public class DefaultMethod : AbstractMember
{
	public List<DefaultParameter> Parameters = [];
}
