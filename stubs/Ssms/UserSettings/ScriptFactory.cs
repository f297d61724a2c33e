// Plain stand-in of the host's service cache and script factory (SSMS's Microsoft.SqlServer.Management.UI.VSIntegration
// and its Editors), which no registry serves: the members that 017's documents provider calls. In the host, SSMS's
// editors give the script factory and the shell the external files' manager; where no host runs there is none, and
// asking for the factory fails as it does in the host before the editors are loaded.
using System;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.SqlServer.Management.UI.VSIntegration
{
  public sealed class ServiceCache
  {
    public static IScriptFactory ScriptFactory => throw new NullReferenceException("The host's script factory is not loaded.");

    public static IVsExternalFilesManager VsExternalFilesManager { get; }
  }
}

namespace Microsoft.SqlServer.Management.UI.VSIntegration.Editors
{
  /// <summary>Makes the host's new scripts; OpenFileMode tells how the files it opens are shown.</summary>
  public interface IScriptFactory
  {
    OpenFileModeEnum OpenFileMode { get; set; }

    void CreateNewBlankScript(ScriptType scriptType);
  }

  public enum OpenFileModeEnum
  {
    OpenAsNew
  }

  public enum ScriptType
  {
    SQL,
    XML,
    Blank
  }
}
