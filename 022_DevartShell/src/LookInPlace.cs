namespace Devart.Shell;

public enum LookInPlace
{
    None = 0,
    CurrentDocument = 1,
    CurrentWindow = 2,
    Selection = 3,
    AllOpenDocuments = 4,
    CurrentProject = 5,
    FilesOnDisk = 6,
    // Members the shell controls (024) use.
    SelectedText = 7
}
