using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using Devart.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

// The services that the host's side of the add-in (SSMS19/PackageIntegration) registers with the add-in's shell, with
// the members their classes in this part hold. Services are keyed by their interface GUID.
namespace Devart.SytaTor.Integration.Interfaces
{
  /// <summary>The host's UI properties (colours, fonts of its theme), with a notice when one changes.</summary>
  [Guid("AAC83A71-5026-4AB5-926E-3B73ED2B5879")]
  public interface IVisualDataSource
  {
    event EventHandler<VisualPropertyChangedEventArgs> PropertyChanged;

    bool IsCustomValue(string propertyName);

    object GetValue(string propertyName);

    void SetValue(string propertyName, object value);
  }

  public class VisualPropertyChangedEventArgs : EventArgs
  {
    public VisualPropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
    {
      PropertyName = propertyName;
      OldValue = oldValue;
      NewValue = newValue;
    }

    public string PropertyName { get; }

    public object OldValue { get; }

    public object NewValue { get; }
  }

  /// <summary>The host editor's WPF parts behind its text views and buffers.</summary>
  [Guid("6F575B4E-2823-46F7-A032-C4F5A0C5B739")]
  public interface IEditorAdapterService
  {
    FrameworkElement GetHostElement(IVsTextView vsTextView);

    object GetDataBuffer(IVsTextLines vsTextLines);
  }

  /// <summary>The host's property browser, showing the selection of a window frame.</summary>
  [Guid("F80C2D98-1AAE-4995-A321-BFCB0DB5AEE6")]
  public interface IVsPropertyBrowserService : IPropertyBrowserService
  {
    void UpdateSelectionContainer(IVsWindowFrame windowFrame, ICollection selectedObjects);
  }

  /// <summary>Starts dragging the object explorer's nodes (as IDbExplorerNode data) into the add-in's windows.</summary>
  [Guid("F966AA6E-9AD8-4635-8A07-3DC98FA10490")]
  public interface IObjectExplorerDragDropHandler
  {
  }

  /// <summary>Builds the object explorer's URNs of a server and its databases.</summary>
  [Guid("E065D304-E77F-441E-958A-8B2C76824C98")]
  public interface IUrnStringBuilder
  {
    string BuildServerUrn(string serverName);

    string BuildDatabaseUrn(string serverName, string dbName);

    string BuildTableUrn(string serverName, string dbName, string tableName);
  }

  /// <summary>Makes the marks (image, tooltip) that the add-in puts on the object explorer's nodes.</summary>
  [Guid("7C143C8E-F838-4FD3-B103-6B23DC5A174F")]
  public interface INodeExtensionProvider
  {
    INodeExtension CreateNodeExtension();
  }

  /// <summary>A mark on the object explorer's node of that URN, on that connection, at that path.</summary>
  public interface INodeExtension
  {
    string Urn { get; set; }

    string ConnectionString { get; set; }

    Image Image { get; set; }

    string Tooltip { get; set; }

    string Data { get; set; }

    Queue<string> Path { get; set; }
  }

  /// <summary>The plug-ins of the host's query result grid: their types, each made for a grid.</summary>
  public interface IQueryResultGridPluginManager
  {
    IEnumerable<IQueryResultGridPlugin> GetPlugins();

    void RegisterPlugin<T>() where T : IQueryResultGridPlugin;
  }

  public interface IQueryResultGridPlugin
  {
    void Initialize(IQueryResultGridContainer container);
  }
}

namespace Devart.SytaTor.Integration
{
  /// <summary>Marks text (the debugger's statements) in the host editor's view, as adornments of its layer.</summary>
  public interface INativeTextHighlighter
  {
    void Attach(IVsTextView textView, EnvDTE80.DTE2 dte);

    FrameworkElement VisualElement { get; }

    event EventHandler LayoutChanged;

    void ClearAdornments();

    System.Windows.Media.Geometry GetMarkerGeometry(int spanStart, int spanEnd, ref object spanObject);

    void RenderMarker(Rectangle translatedMarkerRect, Color backColor, Color borderColor, System.Drawing.Drawing2D.DashStyle borderDashStyle);
  }

  /// <summary>The host editor's options of a text view.</summary>
  public interface IEditorOptionsService
  {
    void SetOption<T>(string optionId, T value);

    T GetOption<T>(string optionId);
  }
}

namespace Devart.SytaTor.Integration.Interfaces
{
  /// <summary>A node of the host's object explorer as the add-in sees it: the connection it stands on.</summary>
  public interface IDbExplorerNode
  {
    string ConnectionString { get; }
  }

  /// <summary>The sign-in of an object explorer node's connection.</summary>
  public interface IDbExplorerNodeConnectionProperties
  {
    string User { get; }

    string Password { get; }
  }
}
