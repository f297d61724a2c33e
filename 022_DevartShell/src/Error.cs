using System;
using System.Collections.Generic;

namespace Devart.Shell
{
  /// <summary>
  /// An entry of the error list: category, text and the place in a document (moniker and span)
  /// it refers to. Line and Column are those of the start of the span.
  /// </summary>
  public class Error : IError
  {
    private readonly ErrorCategory category;
    private readonly string description;
    private readonly TextSpan span;
    private readonly List<ITextMarker> markers = new List<ITextMarker>();

    public Error(IErrorProvider errorProvider, ErrorCategory category, string description, string moniker, TextSpan span)
    {
      ErrorProvider = errorProvider;
      this.category = category;
      this.description = description;
      Moniker = moniker;
      this.span = span ?? new TextSpan();
    }

    public ErrorCategory Category
    {
      get { return this.category; }
    }

    public int Column
    {
      get { return this.span.Left; }
    }

    public IErrorProvider ErrorProvider { get; set; }

    public string Description
    {
      get { return this.description; }
    }

    public int Line
    {
      get { return this.span.Top; }
    }

    public string Location { get; set; }

    public string Moniker { get; set; }

    public Guid EditorFactoryId { get; set; }

    public TextSpan Span
    {
      get { return this.span; }
    }

    public List<ITextMarker> Markers
    {
      get { return this.markers; }
    }

    public override string ToString()
    {
      return this.description;
    }
  }
}
