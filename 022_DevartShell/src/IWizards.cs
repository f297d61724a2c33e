/*
 * Contracts a wizard exposes for the data it gathers: the target project, folder and items, file
 * name parts, a new view's window and name, and projects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using IServiceProvider = System.IServiceProvider;

namespace Devart.Shell
{
  [Guid("0D8D777A-3B4B-4fbc-A959-E1884013A027")]
  public interface INewWizard
  {
    IProject Project { get; set; }
    IProjectItem ProjectFolder { get; set; }
    /// <summary>
    /// Get-only, so the list itself can't be replaced; callers work with its contents.
    /// </summary>
    IList<IProjectItem> ProjectItems { get; }
  }

  [Guid("B31F214D-9B47-49f2-A192-F2330F6B208E")]
  public interface INewFileWizard
  {
    string File { get; set; }
    string FileDirectory { get; set; }
    string FileExtension { get; set; }
    string FileName { get; set; }
    string FileType { get; set; }
    string FilePath { get; set; }
  }

  [Guid("B6934E22-73AA-482a-AD43-28B349FE9374")]
  public interface INewViewWizard
  {
    IDocumentWindow DocumentWindow { get; set; }
    string ViewName { get; set; }
  }

  [Guid("71BD265A-98BC-4591-B14B-0D9952A62558")]
  public interface INewProjectWizard
  {
    /// <summary>
    /// Get-only like ProjectItems; the created projects are read from this list.
    /// </summary>
    IList<IProject> Projects { get; }
  }
}
