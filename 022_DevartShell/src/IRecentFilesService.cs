/*
 * Service exposing the recent-file list, reopening a listed file and raising Changed.
 */
using Devart.Shell;

namespace Devart.Shell
{
  public interface IRecentFilesService : IService
  {
    string[] RecentFiles { get; }
    void OpenRecentFile(string filePath, string initialView);
    event System.EventHandler Changed;
  }
}
