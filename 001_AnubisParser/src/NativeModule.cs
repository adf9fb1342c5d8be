/*
 * Extracts the top-level definitions of a source file into the host's class model. yylex splits
 * the text into words, single characters and paragraph ends, and skips everything outside
 * paragraphs that begin with define or public. yyparse reads each such paragraph and adds a field
 * to engine.OuterClass, or a method when the name takes parameters. The lexer state lives in
 * unmanaged memory reached through engine.Lexer, which ConstructLexer initialises in place.
 */
using System.Runtime.InteropServices;
using ICSharpCode.SharpDevelop.Dom;
using LorriRia.AnubisParser;

public struct YYLTYPE
{
	public int first_line, first_column, last_line, last_column;
}

public struct LexerEngine
{
	/// <summary>
	/// Only unmanaged fields are allowed because the struct is used through pointers, so reader is
	/// a GCHandle to the TextReader stored as an int. line and column are 1-based for the next
	/// character, and depth counts open brackets.
	/// </summary>
	internal int reader, line, column, depth;
	internal bool inParagraph;
	/// <summary>
	/// Holds a GCHandle to the last WORD's string.
	/// </summary>
	internal symbol_t value;
	internal YYLTYPE loc;
}

unsafe static class NativeModule
{
	/// <summary>
	/// Token codes for a word and a closing dot; any other token is the character's own code, and 0
	/// means end of input.
	/// </summary>
	const int WORD = 256, END = 257;

	[DllImport("msvcrt", EntryPoint = "malloc")]
	public static extern void* @new(nuint size);

	[DllImport("msvcrt", EntryPoint = "free")]
	public static extern void delete(void* block);

	public static LexerEngine* ConstructLexer(LexerEngine* lexer, TextReader reader)
	{
		*lexer = new() { reader = ((IntPtr)GCHandle.Alloc(reader)).ToInt32(), line = 1, column = 1 };
		return lexer;
	}

	static void Free(symbol_t* symbol)
	{
		if (*(int*)symbol != 0)
			symbol_t.ReleaseHandle(symbol);
	}

	static string Word(symbol_t* symbol) => (string)((GCHandle)new IntPtr(*(int*)symbol)).Target;

	/// <summary>WORD, END at a closing dot, another character, or 0 at the end.</summary>
	static int yylex(LexerEngine* lexer)
	{
		TextReader reader = (TextReader)((GCHandle)new IntPtr(lexer->reader)).Target;
		int Read()
		{
			int c = reader.Read();
			lexer->line += c == '\n' ? 1 : 0;
			lexer->column = c == '\n' ? 1 : lexer->column + 1;
			return c;
		}
		// Releasing the previous word here means a string read through Word stays valid only until
		// the next yylex call.
		Free(&lexer->value);
		for (int c; ; )
		{
			lexer->loc.first_line = lexer->line;
			lexer->loc.first_column = lexer->column;
			string text = "";
			while (char.IsLetterOrDigit((char)(c = reader.Peek())) || c == '_' || c == '$')
				text += (char)Read();
			// The |= keeps a paragraph open once define or public has started it; outside a
			// paragraph, any other word is skipped together with the rest of its line.
			if (text != "" && (lexer->inParagraph |= text == "define" || text == "public"))
			{
				*(int*)&lexer->value = ((IntPtr)GCHandle.Alloc(text)).ToInt32();
				return WORD;
			}
			if (c < 0)
				return 0;
			if (lexer->inParagraph)
			{
				Read();
				int next = reader.Peek();
				if (c == '/' && next == '*')
				{
					for (Read(), next = 0; (c = Read()) >= 0 && (c != '/' || next != '*'); next = c) ;
					continue;
				}
				// A string literal is consumed whole, escapes included, so brackets and dots
				// inside it don't count, and the quote is then returned as a token.
				if (c == '"')
					while ((c = Read()) >= 0 && c != '"')
						if (c == '\\')
							Read();
				lexer->depth += "([{".Contains((char)c) ? 1 : ")]}".Contains((char)c) ? -1 : 0;
				// A dot ends the paragraph only outside brackets and before whitespace or end of
				// input, so 1.5 or f(a.b) don't end it; the rest of the line after the dot is
				// discarded.
				if (c == '.' && lexer->depth == 0 && (next < 0 || char.IsWhiteSpace((char)next)))
				{
					lexer->inParagraph = false;
					c = END;
				}
				else if (char.IsWhiteSpace((char)c))
					continue;
				else if (c != '/' || next != '/')
					return c;
			}
			// commentary, a // comment, or what follows a closing dot
			reader.ReadLine();
			// ReadLine consumed the newline without going through Read, so the position is
			// advanced by hand.
			lexer->line++;
			lexer->column = 1;
			if (c == END)
				return END;
		}
	}

	public static int yyparse(ParserEngine engine)
	{
		LexerEngine* lexer = engine.Lexer;
		// Return codes follow bison's yyparse: 2 here, 1 at the first syntax error, 0 when the
		// input ends.
		if (lexer == null)
			return 2;
		int token;
		symbol_t name;
		int Next() => token = yylex(lexer);
		// TYPE, or with a method NAME(TYPE NAME, ...): its text, or null
		string ParseType(DefaultMethod method)
		{
			// The text is taken before Next frees the word.
			string text = token == WORD ? Word(&lexer->value) : null;
			if (text == null || Next() != '(')
				return text;
			while (token == '(' || token == ',')
			{
				text += (char)token;
				Next();
				YYLTYPE location = lexer->loc;
				string argument = ParseType(null);
				// Inside a method's list, each type must be followed by a name word, e.g.
				// fact(Int32 n) gives the text fact(Int32) and one parameter n. An empty list such
				// as f() fails, because the argument parse meets ')' and returns null.
				if (argument == null || method != null && token != WORD)
					return null;
				text += argument;
				if (method != null)
				{
					method.Parameters.Add(new() { Name = Word(&lexer->value), ReturnType = engine.GetReturnType(argument, &location) });
					Next();
				}
			}
			if (token != ')')
				return null;
			Next();
			return text + ")";
		}
		for (Next(); token != 0; Next())
		{
			YYLTYPE start = lexer->loc, location;
			bool isPublic = Word(&lexer->value) == "public";
			if (isPublic)
				Next();
			string type = null;
			DefaultMethod method = new();
			if (token == WORD && Word(&lexer->value) == "define")
			{
				Next();
				location = lexer->loc;
				if ((type = ParseType(null)) == null || token != WORD)
					goto error;
				// The name is copied because the next Next frees lexer->value; the copy is
				// released once the member is built.
				symbol_t.CopyHandle(&name, &lexer->value);
				if (ParseType(method) == null || token != '=')
					goto error;
			}
			// The body up to the closing dot is skipped, and so are paragraphs that don't continue
			// with define; end of input before the dot is an error.
			while (token != END)
				if (Next() == 0)
					goto error;
			if (type != null)
			{
				// The region runs from the paragraph's first token to its closing dot.
				AbstractMember member = method.Parameters.Count > 0 ? method : new DefaultField();
				member.Name = Word(&name);
				member.ReturnType = engine.GetReturnType(type, &location);
				member.Modifiers = isPublic ? ModifierEnum.Public : default;
				member.Region = new(start.first_line, start.first_column, lexer->loc.first_line, lexer->loc.first_column);
				symbol_t.ReleaseHandle(&name);
				if (member == method)
					engine.OuterClass.Methods.Add(method);
				else
					engine.OuterClass.Fields.Add((DefaultField)member);
			}
		}
		return 0;
	// Members added before the error stay in OuterClass.
	error:
		Free(&name);
		Free(&lexer->value);
		return 1;
	}
}
