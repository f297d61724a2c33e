// Stand-in for the QWhale syntax editor (not served): the parse tree's node ranges and attributes, and a SQL parser
// whose tree holds the outline regions of a SQL text, written from the project's callers (the add-in's region tagger,
// which reads the nodes of type 7 with their line range and "Outline_Text").
using System;
using System.Collections.Generic;
using System.Drawing;
using QWhale.Common;

namespace QWhale.Syntax
{
  /// <summary>A named value that a parser sets on a node.</summary>
  public interface ISyntaxAttribute
  {
    string Name { get; }
    object Value { get; }
  }

  public class SyntaxAttribute : ISyntaxAttribute
  {
    public SyntaxAttribute(string name, object value) { Name = name; Value = value; }
    public string Name { get; }
    public object Value { get; }
  }

  public partial interface ISyntaxNode
  {
    /// <summary>The text the node spans (X = column, Y = line).</summary>
    IRange Range { get; }
    ISyntaxAttribute FindAttribute(string name);
  }

  public partial class SyntaxNode
  {
    private readonly List<ISyntaxAttribute> attributes = new List<ISyntaxAttribute>();
    public IRange Range { get; set; } = new Range();
    public IList<ISyntaxAttribute> Attributes => attributes;
    public ISyntaxAttribute FindAttribute(string name) => attributes.Find(a => a.Name == name);
  }

  public interface ISyntaxTree
  {
    ISyntaxNode RootNode { get; }
  }

  public partial class SyntaxTree : ISyntaxTree
  {
    public ISyntaxNode RootNode => Root;
  }

  /// <summary>
  /// A SQL parser's outline: a line "--region [text]" opens a region node (NodeType 7, "Outline_Text" the line's text)
  /// that the next open "--endregion" line closes, its range from the one line to the other; regions nest. A region
  /// left open at the end is no region (the regions inside it go to its parent); an "--endregion" with none open is
  /// a comment.
  /// </summary>
  public class SqlParser : Lexer.Lexer, ISyntaxParser
  {
    public const int RegionNodeType = 7;
    public const string OutlineText = "Outline_Text";

    public SyntaxTree SyntaxTree { get; private set; } = new SyntaxTree(new SyntaxNode());

    /// <summary>Parses Strings again into a new SyntaxTree.</summary>
    public void ReparseText()
    {
      SyntaxNode root = new SyntaxNode();
      Stack<SyntaxNode> open = new Stack<SyntaxNode>();
      for (int i = 0; Strings != null && i < Strings.Count; i++)
      {
        string line = Strings[i] ?? string.Empty;
        string text = line.Trim();
        if (IsMarker(text, "--region"))
        {
          SyntaxNode region = new SyntaxNode { Name = "region", NodeType = RegionNodeType };
          region.Range = new Range(new Point(line.Length - line.TrimStart().Length, i), Point.Empty);
          region.Attributes.Add(new SyntaxAttribute(OutlineText, text));
          open.Push(region);
        }
        else if (IsMarker(text, "--endregion") && open.Count > 0)
        {
          SyntaxNode region = open.Pop();
          region.Range.EndPoint = new Point(line.Length, i);
          (open.Count > 0 ? open.Peek() : root).AddChild(region);
        }
      }
      while (open.Count > 0)
      {
        SyntaxNode region = open.Pop();
        foreach (ISyntaxNode child in region.ChildList)
        {
          (open.Count > 0 ? open.Peek() : root).AddChild((SyntaxNode)child);
        }
      }
      SyntaxTree = new SyntaxTree(root);
    }

    private static bool IsMarker(string text, string marker) =>
      text.StartsWith(marker, StringComparison.OrdinalIgnoreCase) && (text.Length == marker.Length || char.IsWhiteSpace(text[marker.Length]));
  }
}
