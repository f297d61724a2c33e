/*
 * Supplies a file browser with the directories and files under a node path, with files filtered by
 * extension. It converts between a path string and its list of parts through GetParts and
 * GetFullPath, using its own DirectorySeparatorChar rather than the host's. Cancel, HasDrives and
 * IsDirInDefault sit beside these calls.
 */
using System.Collections.Generic;

namespace Devart.Shell
{
    public interface IFileSystemBrowserProvider
    {
        void Cancel();

        List<string> GetDirectories(string nodePath);
        List<string> GetFiles(string nodePath, string extension);

        string FormatSelectedPath(string text);

        string Directory { get; }
        string SourceName { get; }
        bool HasDrives { get; set; }

        char DirectorySeparatorChar { get; }
        string GetFullPath(List<string> parts);
        List<string> GetParts(string path);
        bool IsDirInDefault(List<string> defaultDirectoryPath, string dir);
        string GetDirectoryName(string path);
    }
}
