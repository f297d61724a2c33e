// Stand-in for the QWhale syntax editor (not served): Syntax, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QWhale.Editor.CodeCompletion
{
  public interface ICodeCompletionWindow { }
}

namespace QWhale.Syntax
{
  public interface ISyntaxNode { }
  public interface ISyntaxParser { }
  public class XmlParser :ISyntaxParser { }
  public interface IOutlineRange { }
  public interface IImport { }
  public interface ILexStyles { }
  public interface ILexScheme { }
  public static class SyntaxConsts { }
  public delegate void SymbolColorizerDelegate();
  public interface IStringItemProvider { }
}

namespace QWhale.Syntax.Lexer
{
  public interface ILexer { }
  public class Lexer :ILexer { }
}

namespace QWhale.Syntax.CodeCompletion
{
  public interface ICodeCompletionProvider { }
  public interface ICodeSnippet { }
  public interface ICodeSource { }
  public interface ICodeLexer { }
}

namespace QWhale.Syntax.Algorithms
{
  internal class __Marker { }
}
