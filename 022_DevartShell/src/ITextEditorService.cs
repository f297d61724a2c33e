using System;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
  /// <summary>
  /// Интерфейс управления и создания редакторов кода.
  /// </summary>
  [Guid("811FBA21-97C2-44B6-8C1C-EAE1F1315F2D")]
  public interface ITextEditorService : IService
  {
    /// <summary>
    /// Editor that currently has focus; setting it raises ActiveEditorChanged.
    /// </summary>
    ITextEditor ActiveEditor { get; set; }
    event EventHandler ActiveEditorChanged;

    /// <summary>
    /// Returns object, so the caller casts it to the interface the chosen editor type supports.
    /// </summary>
    object CreateEditor(TextEditorType editorType);
  }
}
