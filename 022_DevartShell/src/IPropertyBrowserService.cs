using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
  /// <summary>
  /// Сервис окна свойств.
  /// </summary>
  [Guid("E1E111E4-5CBC-4328-9B8E-F333210F9A37")]
  public interface IPropertyBrowserService
  {
    /// <summary>
    /// Разрешено ли отображать описание свойства.
    /// </summary>
    bool AllowShowDescription { get; set; }
    /// <summary>
    /// Object shown in the property window; SelectedObjects shows several at once.
    /// </summary>
    object SelectedObject { get; set; }
    ICollection SelectedObjects { get; set; }
    /// <summary>
    /// Окно свойств.
    /// </summary>
    IWindow Window { get; }

    void ClearSelectedObject();
    /// <summary>
    /// force makes the property window refresh even when the selection has not changed.
    /// </summary>
    void UpdateSelectedObject(bool force);

    /// <summary>
    /// Raised when the shown object changes.
    /// </summary>
    event BrowseObjectChangedEventHandler SelectionChanged;
    /// <summary>
    /// Lets subscribers filter which objects are offered for selection.
    /// </summary>
    event EventHandler<SelectableListFilterEventArgs> SelectableListFilter;
  }
}
