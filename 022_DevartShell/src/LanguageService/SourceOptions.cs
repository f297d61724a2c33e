using System;

namespace Devart.Shell.LanguageService
{
  /// <summary>The option bits of a code source (ICodeSource.Options): none, or the contour drawing (32).</summary>
  [Flags]
  public enum SourceOptions
  {
    None = 0,
    Contours = 32,
  }
}
