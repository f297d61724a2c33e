/*
 * Lets callers add, remove or temporarily ignore files by name, and get change, delete and rename
 * events with the FileSystemWatcher handler types. A settable EnableRaisingEvents flag sits beside
 * the events, and the interface extends IService under a fixed Guid.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("AB697E5E-D876-423f-A193-EE84F2B53E31")]
    public interface IFileChangeService : IService
    {
        void AddFile(string fileName);

        void RemoveFile(string fileName);

        void IgnoreFile(string fileName, bool ignore);

        event FileSystemEventHandler FileChanged;
        
        event FileSystemEventHandler FileDeleted;

        event RenamedEventHandler FileRenamed;

        bool EnableRaisingEvents { get; set; }
    }
}
