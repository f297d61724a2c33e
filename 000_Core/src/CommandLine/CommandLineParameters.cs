using System;
using System.Windows.Forms;

namespace Devart.SytaTor
{
  /// <summary>
  /// The settings of a wizard that the command-line settings editor shows and that a command-line generator writes
  /// as options: the provider, the window that owns the editor's dialogs, and the input and output files.
  /// </summary>
  public partial class BaseCommandLineParameters
  {
    public Guid ProviderId { get; set; }

    /// <summary>The owner of the dialogs that the editor's value converters open.</summary>
    public IWin32Window Parent { get; set; }

    public string InputFile { get; set; }

    public string OutputFile { get; set; }
  }

  /// <summary>The settings of a wizard that works on a connection: /connection, /database and /password.</summary>
  public class ConnectableCommandLineParameters : BaseCommandLineParameters
  {
    public IDataConnectionSupport Connection { get; set; }

    public string DatabaseName { get; set; }

    public string Password { get; set; }
  }
}
