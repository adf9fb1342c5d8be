/*
 * Wraps a native lexer and parser that turn one source file into a SharpDevelop compilation unit.
 * The constructor allocates a native lexer bound to the reader. DoParse creates the unit, adds a
 * module class named after the file, and pushes it as the bottom of a class stack. It then runs
 * the native yyparse, passing in this engine. DoParse must run before OuterClass or GetReturnType,
 * because the stack and the unit are only created there.
 */
using System.Collections.Generic;

using System.IO;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.Core;



namespace LorriRia.AnubisParser
{
	unsafe public class ParserEngine
	{
		public ParserEngine(TextReader reader, string filename, IProjectContent projectContent)
		{
			this._reader = reader;
			this._filename = filename;
			this._projectContent = projectContent;
			// Raw native allocation for the lexer; if constructing it throws, the finally block
			// frees this memory because constructed is still false.
			LexerEngine* lexer = (LexerEngine*) NativeModule.@new(196u);
			bool constructed = false;
			try 
			{
				// A failed allocation leaves _lexer null but still counts as constructed, so the
				// finally block has nothing to delete.
				if(lexer != null)
				{
					this._lexer = NativeModule.ConstructLexer(lexer, reader);
					constructed = true;
				}
				else
				{
					this._lexer = null;
					constructed = true;
				}
			}
			finally
			{
				if(!constructed)
				{
					NativeModule.delete(lexer);
				}
				
			}
			
		}
		
		private TextReader _reader;
		public TextReader Reader { 
			get { return this._reader; }
		}
		
		private LexerEngine* _lexer;
		public LexerEngine* Lexer { 
			get { return this._lexer; }
		}
		
		private string _filename;
		
		public string Filename { 
			get { return this._filename; }
		}
		
		private IProjectContent _projectContent;
		
		private ICompilationUnit _cu;
		public ICompilationUnit CompilationUnit {
			get { return this._cu; }
		}
		
		/// <summary>
		/// Holds the enclosing classes, innermost on top; the bottom entry is the module class
		/// pushed by DoParse.
		/// </summary>
		Stack<DefaultClass> _currentClass;
		public IClass OuterClass {
			get { 
				if(this._currentClass.Count > 0)
					return this._currentClass.Peek();
				return null;
			}
		}
		
		/// <summary>
		/// Parse the file and place it in cu
		/// </summary>
		///
		public ICompilationUnit DoParse()
		{
			this._cu = new DefaultCompilationUnit(this._projectContent);
			this._cu.FileName = this._filename;
			
			DefaultClass outerClass;	
			
			// put a class block to store methods and attributes	
			outerClass = new DefaultClass(this._cu,
			                                       ClassType.Module,
			                                       ModifierEnum.Public | ModifierEnum.Sealed,
			                                       DomRegion.Empty,
			                                       null);
		
			// For example, a file name of "dir/Main.x" names the class "Main".
			outerClass.FullyQualifiedName = Path.GetFileNameWithoutExtension(this._cu.FileName);
			
			this._cu.Classes.Add(outerClass);
			this._currentClass = new Stack<DefaultClass>();
			this._currentClass.Push(outerClass);
			
			
			// launch the parser
			int ret = NativeModule.yyparse(this);
			// Only results 1 and 2 are logged; the unit is returned in every case, holding
			// whatever the parser added.
			if (ret == 1)
				LoggingService.Error(string.Format("Parsing error for file {0}", this._filename));
			if (ret == 2)
				LoggingService.Error(string.Format("Out of memory while parsing file {0}", this._filename));
			return this._cu;
		}
		
		public IReturnType GetReturnType(string name, YYLTYPE* loc)
		{
			IClass current;
			if(this._currentClass.Count > 0)
				current = this._currentClass.Peek();
			else
				current = null;
			
			// The name is looked up relative to the innermost class and the start position of loc.
			return new SearchClassReturnType(this._cu.ProjectContent, current,
			                                 loc->first_line, loc->first_column, name, 0);
		}
		
	}
}
