/*
 * Keeps one FileSystemWatcher per watched file, keyed by its full path ignoring case, and filters
 * each watcher to that single file name in its directory. Watcher events pass a check of the
 * EnableRaisingEvents flag and the ignore set before the service raises them again with itself as
 * the sender. Unload disposes every watcher and forgets them, while the ignore marks are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Devart.Shell
{
  /// <summary>
  /// Watches the files added to it and tells when one is changed, deleted or renamed outside the program; an
  /// ignored file, or all files while EnableRaisingEvents is false, raise nothing.
  /// </summary>
  public sealed class FileChangeService : IFileChangeService
  {
    /// <summary>
    /// A relative and an absolute name for one file reach the same entry, because every public
    /// method first calls Path.GetFullPath.
    /// </summary>
    private readonly Dictionary<string, FileSystemWatcher> watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> ignored = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public event FileSystemEventHandler FileChanged;

    public event FileSystemEventHandler FileDeleted;

    public event RenamedEventHandler FileRenamed;

    public bool EnableRaisingEvents { get; set; } = true;

    public void AddFile(string fileName)
    {
      string path = Path.GetFullPath(fileName);
      if (watchers.ContainsKey(path))
        return;
      FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path))
      {
        NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName
      };
      // No SynchronizingObject is set, so these handlers, and the service's events, run on the
      // watcher's thread-pool threads.
      watcher.Changed += (sender, e) => Raise(e, FileChanged);
      watcher.Deleted += (sender, e) => Raise(e, FileDeleted);
      watcher.Renamed += (sender, e) =>
      {
        // A rename is checked against its old path, the name that was watched and may have been
        // ignored.
        if (Raises(e.OldFullPath))
          FileRenamed?.Invoke(this, e);
      };
      watcher.EnableRaisingEvents = true;
      watchers[path] = watcher;
    }

    public void RemoveFile(string fileName)
    {
      string path = Path.GetFullPath(fileName);
      if (watchers.TryGetValue(path, out FileSystemWatcher watcher))
      {
        watcher.Dispose();
        watchers.Remove(path);
      }
    }

    public void IgnoreFile(string fileName, bool ignore)
    {
      if (ignore)
        ignored.Add(Path.GetFullPath(fileName));
      else
        ignored.Remove(Path.GetFullPath(fileName));
    }

    public void Load()
    {
    }

    public void Unload()
    {
      foreach (FileSystemWatcher watcher in watchers.Values)
        watcher.Dispose();
      watchers.Clear();
    }

    /// <summary>
    /// This only suppresses events: with EnableRaisingEvents false the watchers keep running and
    /// their events are dropped.
    /// </summary>
    private bool Raises(string path) => EnableRaisingEvents && !ignored.Contains(path);

    private void Raise(FileSystemEventArgs e, FileSystemEventHandler handler)
    {
      if (Raises(e.FullPath))
        handler?.Invoke(this, e);
    }
  }
}
