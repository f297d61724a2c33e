/*
 * Shell entry points that open files, projects and editors, save and close projects, and show the
 * new-item and open-file dialogs.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Devart.Shell
{
  [Guid("91B29786-9D08-4d9f-81D4-3EB09135D494")]
  public interface IUIShell
  {
    bool IsProjectOpening { get; }

    bool OpenFile(string filePath, Encoding encoding);
    bool OpenProject(string projectFilePath);
    bool OpenProject(IProject project);
    /// <summary>
    /// Callers that omit activate get true, so the editor window is activated.
    /// </summary>
    IDocumentWindow OpenEditor(string moniker, string view, Guid factoryId, Encoding encoding, IHierarchy hierarchy, INode node, bool activate = true);
    bool SaveProject(IProject project, SaveOptions saveOptions);
    bool CloseProject(IProject project, SaveOptions saveOptions);
    bool ShowNewItemDialog(string[] groups, IProject project, INode folder);
    /// <summary>
    /// Returns the file paths chosen in the dialog and passes back the picked encoding through the
    /// out parameter.
    /// </summary>
    string[] SelectDocumentFilesViaOpenDialog(string initialDirectory, out Encoding encoding, string defaultFileFilter);
    void OpenFilesViaOpenDialog(string initialDirectory, out Encoding encoding, string defaultFileFilter);
  }
}
