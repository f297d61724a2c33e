/*
 * Holds the registered project file types and a collection of open projects that can be looked up
 * by guid or by path. The current project is the first in the collection, or null when it is
 * empty. Project creation always throws. Unloading empties the project collection but keeps the
 * registered file types.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell
{
  /// <summary>
  /// The open projects and the project file types that providers register. No part of the program holds a
  /// project provider, so nothing creates a project here and the list stays as the callers fill it.
  /// </summary>
  public sealed class ProjectService : IProjectService
  {
    private readonly List<ProjectFileInfo> projectInfos = new List<ProjectFileInfo>();
    private readonly ProjectCollection projects = new ProjectCollection();

    public event ProjectEventHandler ProjectAdded;

    public event ProjectEventHandler ProjectSaved;

    public event ProjectClosingEventHandler ProjectClosing;

    public event ProjectEventHandler ProjectRemoved;

    public event ProjectEventHandler CurrentProjectChanged;

    public IProject CurrentProject => projects.FirstOrDefault();

    public IProjectCollection Projects => projects;

    public IToolWindow Window => null;

    public void RegisterProjectInfo(ProjectFileInfo projectInfo) => projectInfos.Add(projectInfo);

    public IList<string> GetProjectExtensions(Guid providerId, FilterUsages usage)
    {
      // Extensions come from every entry of the given provider, in registration order and with any
      // repeats; usage does not narrow them.
      return projectInfos.Where(i => i.ProviderId == providerId).Select(i => i.Extension).ToList();
    }

    /// <summary>
    /// Filters are joined with "|", so "SQL|*.sql" and "All|*.*" give "SQL|*.sql|All|*.*".
    /// </summary>
    public string GetOpenDialogFilter() => string.Join("|", projectInfos.Select(i => i.Filter));

    public IProject CreateProject(Guid providerId, string projectPath, bool createNew)
    {
      throw new NotSupportedException("No project provider is registered.");
    }

    public void OnProjectItemChanged(IProject project, INode item, string prevMoniker)
    {
    }

    public void Load()
    {
    }

    public void Unload()
    {
      projects.Clear();
    }

    private sealed class ProjectCollection : Collection<IProject>, IProjectCollection
    {
      public IProject this[Guid guid] => this.FirstOrDefault(p => p.Guid == guid);

      /// <summary>
      /// Paths match without regard to case; both lookups return null when nothing matches.
      /// </summary>
      public IProject this[string moniker] => this.FirstOrDefault(p => string.Equals(p.ProjectPath, moniker, StringComparison.OrdinalIgnoreCase));
    }
  }
}
