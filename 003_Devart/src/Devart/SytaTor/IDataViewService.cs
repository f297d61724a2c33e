using System;
using System.Runtime.InteropServices;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// The data editor's service: it creates data views, table editors and large-value data, and follows
  /// the control whose current value the Data Viewer shows.
  /// </summary>
  [Guid("ab02411e-8058-4b24-9090-39239c80547a")]
  public interface IDataViewService
  {
    ILobDataProvider ActiveLobDataControl { get; set; }
    IDataView DefaultDataView { get; }
    IWindow Window { get; }
    IDataView CreateDataView();
    IDataTableEditor CreateDataTableEditor(bool externalRefresh, IOptionGroup options, bool canSetOptions);
    ILobData CreateLobData(bool binary);
    void ShowDataViewer();
    void CloseLobProvider(ILobDataProvider sender);
  }

  /// <summary>A grid view of data that a document or window hosts (DataViewControl).</summary>
  public interface IDataView
  {
  }

  /// <summary>The data table editor (DataTableEditorControl) that the service creates.</summary>
  public interface IDataTableEditor
  {
    void BeginEdit();
    void EndEdit();
    string GetOriginalQuery();
  }

  /// <summary>The Data Viewer's control as the service fills it: a value and the value it is compared with.</summary>
  internal interface IDataViewGrid
  {
    void BeginEdit(ILobData lobData1, ILobData lobData2 = null, bool readOnly = true);
    ILobData EndEdit(bool apply);
    void ClearAllView();
    void ShowWarning(string text, bool show);
  }

  /// <summary>A provider that also has a second value to compare the current one with.</summary>
  internal interface IDiffLobDataProvider
  {
    ILobData DiffLobData { get; }
  }

  /// <summary>Payload: the value to show read-only in the Data Viewer and its display text.</summary>
  public class DataViewerSetValueEvent : CompositePresentationEvent<(object, string)>
  {
  }
}

namespace Devart.SytaTor
{
  /// <summary>Published when the Data Viewer is first created, so that the active data editor sends it its focused value.</summary>
  public class DataViewerRequiresValue : CompositePresentationEvent<EventArgs>
  {
  }
}
