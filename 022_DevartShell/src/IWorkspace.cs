/*
 * Three contracts: workspace operations on projects, a manager that runs project update operations
 * that may be cancelled and raises start and done events, and a project view hierarchy with
 * search.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
	[Guid("2556518B-9EBF-4911-9671-61A1F84C808C")]
	public interface IProjectWorkspace
	{
		bool IsProjectOpened(IProject project);
		bool OpenProject(string filePath);
    bool AddProject(IProject project);
		bool RemoveProject(IProject project);
		/// <summary>
		/// Save options and the new moniker are passed by ref, so each save step can change them
		/// before the caller goes on.
		/// </summary>
		bool PreSaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker);
		bool SaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker);
    void OnWorkspaceSaved();
	}

	[Guid("8800EF71-9434-44DE-9506-0C52772707CE")]
	public interface IProjectUpdateManager
	{
		bool CanCancelProjectUpdate { get; }
		/// <summary>
		/// The operation currently running, read together with IsBusy.
		/// </summary>
		ProjectUpdateOperation ExecutingOperation { get; }
		bool IsBusy { get; }

		void StartUpdateProject(IProject project, string configurationName, ProjectUpdateOperation operation, int flags);
		void CancelUpdateProject();
		void ShowConfigurationDialog();

		event EventHandler<ProjectUpdateStartingEventArgs> UpdateStarting;
		event EventHandler<ProjectUpdateDoneEventArgs> UpdateDone;
	}

	[Guid("FD487EB7-971A-47B8-8375-1DC5D4490AF2")]
	public interface IProjectView : IHierarchy
	{
		IProject Project { get; }
		bool AllowRefresh { get; }

		/// <summary>
		/// Returns a hierarchy holding the matches for the expression.
		/// </summary>
		IHierarchy Search(string expression);
	}
}
