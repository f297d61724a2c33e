// Stand-in for the QWhale syntax editor (not served): QWhale.Syntax, the lexer and code completion interfaces,
// written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using QWhale.Common;
using QWhale.Editor.TextSource;

namespace QWhale.Syntax
{
  public interface IStringList
  {
    int Count { get; }
    string this[int index] { get; set; }
    string Text { get; set; }
  }

  public static class SyntaxConsts
  {
    public static char DefaultCaretSymbol = '|';
  }

  public delegate void SymbolColorizerDelegate(string text, ref short[] colorData);

  public interface IOutlineRange : IRange
  {
    bool Visible { get; set; }
  }

  /// <summary>A node of a parse tree.</summary>
  public partial interface ISyntaxNode
  {
    string Name { get; set; }
    int NodeType { get; set; }
    Point Position { get; set; }
    ISyntaxNode Parent { get; }
    IList<ISyntaxNode> ChildList { get; }
    int ChildCount { get; }
    bool HasChildren { get; }
  }

  public partial class SyntaxNode : ISyntaxNode
  {
    private readonly List<ISyntaxNode> children = new List<ISyntaxNode>();
    public string Name { get; set; }
    public int NodeType { get; set; }
    public Point Position { get; set; }
    public ISyntaxNode Parent { get; private set; }
    public IList<ISyntaxNode> ChildList => children;
    public int ChildCount => children.Count;
    public bool HasChildren => children.Count > 0;
    public void AddChild(SyntaxNode node) { node.Parent = this; children.Add(node); }
  }

  public interface IStringItemProvider
  {
    IStringItem GetItem(int index);
  }

  public interface ILexStyles : IList<ILexStyle> { }

  public interface ILexStyle
  {
    string Name { get; set; }
    Color ForeColor { get; set; }
    Color BackColor { get; set; }
    FontStyle FontStyle { get; set; }
  }

  public class LexStyle : ILexStyle
  {
    public string Name { get; set; }
    public Color ForeColor { get; set; }
    public Color BackColor { get; set; }
    public FontStyle FontStyle { get; set; }
  }

  public class LexStyles : List<ILexStyle>, ILexStyles { }

  public interface ILexScheme
  {
    ILexStyles Styles { get; }
  }

  /// <summary>The styles of a lexer; loaded from a scheme file or stream (as XML of named styles).</summary>
  public class LexScheme : ILexScheme, IImport
  {
    public ILexStyles Styles { get; } = new LexStyles();

    public bool LoadFile(string fileName) { if (!File.Exists(fileName)) return false; using (StreamReader r = new StreamReader(fileName)) LoadStream(r); return true; }
    public bool LoadFile(string fileName, System.Text.Encoding encoding) { if (!File.Exists(fileName)) return false; using (StreamReader r = new StreamReader(fileName, encoding)) LoadStream(r); return true; }

    public void LoadStream(TextReader reader)
    {
      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
      doc.Load(reader);
      Styles.Clear();
      foreach (System.Xml.XmlElement e in doc.GetElementsByTagName("Style"))
      {
        LexStyle style = new LexStyle { Name = e.GetAttribute("Name") };
        if (e.HasAttribute("ForeColor")) style.ForeColor = ColorTranslator.FromHtml(e.GetAttribute("ForeColor"));
        if (e.HasAttribute("BackColor")) style.BackColor = ColorTranslator.FromHtml(e.GetAttribute("BackColor"));
        Styles.Add(style);
      }
    }
  }

  public interface IImport
  {
    bool LoadFile(string fileName);
    bool LoadFile(string fileName, System.Text.Encoding encoding);
    void LoadStream(TextReader reader);
  }

  /// <summary>Parses the text into a tree of nodes.</summary>
  public partial class SyntaxTree
  {
    public SyntaxTree(ISyntaxNode root) { Root = root; }
    public ISyntaxNode Root { get; }
  }

  public interface ISyntaxParser : Lexer.ILexer
  {
  }

  /// <summary>An XML parser: each element a node.</summary>
  public class XmlParser : Lexer.Lexer, ISyntaxParser
  {
    /// <summary>
    /// In this stub the tree stays one nameless root node, because no member calls Add and the
    /// parser does not override ParseText. QWhale's XmlParser instead fills its tree with a node
    /// for each element of the text it parses.
    /// </summary>
    public SyntaxTree SyntaxTree { get; private set; } = new SyntaxTree(new SyntaxNode());

    private static void Add(SyntaxNode parent, System.Xml.XmlNode node)
    {
      if (node == null) return;
      SyntaxNode child = new SyntaxNode { Name = node.Name, NodeType = (int)node.NodeType };
      parent.AddChild(child);
      foreach (System.Xml.XmlNode c in node.ChildNodes) if (c is System.Xml.XmlElement) Add(child, c);
    }
  }
}

namespace QWhale.Syntax.Lexer
{
  /// <summary>Splits lines into coloured tokens.</summary>
  public interface ILexer
  {
    ILexScheme Scheme { get; set; }
    string FileName { get; set; }
    IStringList Strings { get; set; }
    int ParseText(int state, string text);
  }

  public class Lexer : ILexer
  {
    public ILexScheme Scheme { get; set; } = new LexScheme();
    public string FileName { get; set; }
    public IStringList Strings { get; set; }
    /// <summary>
    /// In this stub the text is ignored and the state comes back unchanged, so no line is split
    /// into tokens or coloured. QWhale's lexers parse the line and return the lex state reached at
    /// its end.
    /// </summary>
    public virtual int ParseText(int state, string text) => state;
  }
}

namespace QWhale.Syntax.CodeCompletion
{
  public interface ICodeCompletionProvider
  {
    int Count { get; }
    string GetText(int index);
  }

  public interface ICodeSnippet
  {
    string Name { get; set; }
    string Code { get; set; }
  }

  public interface ICodeLexer
  {
    void SetStrings(IList<string> strings);
    IList<char> GetSupportedDelimiters(string defaultDelimiters);
  }

}

namespace QWhale.Editor.CodeCompletion
{
  public interface ICodeCompletionWindow
  {
    System.Windows.Forms.Control PopupControl { get; }
    bool Visible { get; }
    void Close(bool accept);
  }
}

namespace QWhale.Editor.Bookmark { internal static class NamespaceMarker { } }
namespace QWhale.Editor.Fonts { internal static class NamespaceMarker { } }
namespace QWhale.Syntax.Algorithms { internal static class NamespaceMarker { } }
