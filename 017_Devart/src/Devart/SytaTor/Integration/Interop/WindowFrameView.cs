using System.Threading.Tasks;
using Devart.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.SytaTor.Integration.Interfaces
{
  /// <summary>A document that takes a connection itself (Ssms/SsmsOpenDocumentProvider connects it so first).</summary>
  public interface ISupportConnection
  {
    Task SetConnection(string connectionString, string database);
  }
}

namespace Devart.SytaTor.Integration.Interop
{
  /// <summary>The view in a host's window frame that a connection is set on.</summary>
  public interface IWindowFrameView
  {
    Task SetConnectionAsync(string connectionString, string database);
  }

  /// <summary>
  /// A host's SQL editor in its window frame: the connection goes to the frame's document data through the SQL
  /// editor's package, as SqlDocumentProvider connects the editor it opens.
  /// </summary>
  public class SsmsWindowFrameView : IWindowFrameView
  {
    private readonly IVsWindowFrame windowFrame;

    public SsmsWindowFrameView(IVsWindowFrame windowFrame, IDocument document)
    {
      this.windowFrame = windowFrame;
    }

    public Task SetConnectionAsync(string connectionString, string database)
    {
      object docData;
      ErrorHandler.ThrowOnFailure(windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocData, out docData));
      new SqlDocumentProvider().SetConnection(SqlDocumentProvider.LoadSqlEditorPackage(), docData, connectionString, database);
      return Task.CompletedTask;
    }
  }
}
