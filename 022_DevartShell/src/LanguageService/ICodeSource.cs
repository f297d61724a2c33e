using System;
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell.LanguageService
{
  /// <summary>
  /// Parsed source behind a code editor: its text buffer, parse results and colorizer.
  /// </summary>
  public interface ICodeSource
  {
    /// <summary>Set by the editor when its text changes; the source is parsed again when it is set.</summary>
    bool IsDirty { get; set; }

    /// <summary>The name that the shell's error list and documents know the source by.</summary>
    string Moniker { get; set; }

    ITextBuffer TextBuffer { get; set; }

    object CodeColorizer { get; }

    IIocContainer Container { get; }

    IList<TextSpan> Contours { get; }

    /// <summary>The parse tree of the last parse (the outline regions read its nodes).</summary>
    QWhale.Syntax.ISyntaxTree Tree { get; }

    /// <summary>Option bits of the source; bit 32 turns the contour drawing on (text editor, 024).</summary>
    SourceOptions Options { get; set; }

    string GetWord(Point position);

    void Parse();

    event EventHandler Parsed;
  }
}
