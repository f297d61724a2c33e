using System;

namespace Devart.Shell
{
	/// <summary>
	/// Contains information about project update
	/// </summary>
	public class ProjectUpdateEventArgs : EventArgs 
	{
		private IProject project;
		private IProjectConfiguration configuration;
		private ProjectUpdateOperation operation;

		/// <summary>
		/// Creates event information
		/// </summary>
		/// <param name="project">Updated project</param>
		/// <param name="configuration">Updating configuration</param>
		/// <param name="operation">Updating operation</param>
		protected ProjectUpdateEventArgs(IProject project, IProjectConfiguration configuration, ProjectUpdateOperation operation)
		{
			this.project = project;
			this.configuration = configuration;
			this.operation = operation;
		}
		
		/// <summary>
		/// Updated project
		/// </summary>
		public IProject Project
		{
			get { return this.project; }
		}

		/// <summary>
		/// Updating configuration
		/// </summary>
		public IProjectConfiguration Configuration
		{
			get { return this.configuration; }
		}

		/// <summary>
		/// Updating operation
		/// </summary>
		public ProjectUpdateOperation Operation
		{
			get { return this.operation; }
		}
	}

	/// <summary>
	/// Contains information about project update start
	/// </summary>
	public class ProjectUpdateStartingEventArgs : ProjectUpdateEventArgs
	{
		/// <summary>
		/// Discard operation?
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Update flags
		/// </summary>
		private int flags;
		
		/// <summary>
		/// Creates information about project update start
		/// </summary>
		/// <param name="project">Updatable project</param>
		/// <param name="configuration">Updating configuration</param>
		/// <param name="operation">Project operation</param>
		/// <param name="flags">Additional operation flags</param>
		public ProjectUpdateStartingEventArgs(IProject project, IProjectConfiguration configuration, ProjectUpdateOperation operation, int flags) : base(project, configuration, operation)
		{
			// Cancel starts as false; an operation is discarded only when a handler sets it.
			this.flags = flags; 
		}

		/// <summary>
		/// Discard operation?
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			// Handlers share one args object, so a later handler can reset a Cancel set by an
			// earlier one.
			set { cancel = value; }
		}

		/// <summary>
		/// Operation flags
		/// </summary>
		public int Flags
		{
			// Flags are exposed as a raw int with no named values here; they are passed through
			// unchanged.
			get { return flags; }
		}
	}

	/// <summary>
	/// Contains information about project update end
	/// </summary>
	public class ProjectUpdateDoneEventArgs : ProjectUpdateEventArgs
	{
		/// <summary>
		/// Result code
		/// </summary>
		private ProjectUpdateResult result;

		/// <summary>
		/// Create information about project update end
		/// <param name="project">Updated project</param>
		/// <param name="configuration">Updated configuration</param>
		/// <param name="operation">Project operation</param>
		/// <param name="result">Operation result</param>
		/// </summary>
		public ProjectUpdateDoneEventArgs(IProject project, IProjectConfiguration configuration, ProjectUpdateOperation operation, ProjectUpdateResult result) : base(project, configuration, operation)
		{
			// The result is fixed once the operation ends; unlike the starting args, there is no
			// Cancel.
			this.result = result;
		}
		
		/// <summary>
		/// Update result
		/// </summary>
		public ProjectUpdateResult Result
		{
			get { return result; }
		}
	}
}
