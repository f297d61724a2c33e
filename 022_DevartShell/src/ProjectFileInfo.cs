using System;

namespace Devart.Shell
{
	/// <summary>
	/// Provides information about project files supported by current environment
	/// </summary>
	public sealed class ProjectFileInfo
	{
		/// <summary>
		/// Initializes information about files
		/// </summary>
		/// <param name="name">Localized name of file type</param>
		/// <param name="extension">File extension (case-insensitive, '.' sign is required)</param>
		/// <param name="providerId">Unique identifier of file type</param>
		public ProjectFileInfo(string name, string extension, Guid providerId)
		{
			Name = name;
			// Lowercasing here makes comparisons against Extension case-insensitive; a null
			// extension throws NullReferenceException.
			Extension = extension.ToLowerInvariant();
			ProviderId = providerId;
		}

		/// <summary>
		/// Type extension (case insensitive, with '.')
		/// </summary>
		public string Extension { get; private set; }

		/// <summary>
		/// Gets filter string to use in file dialogs
		/// </summary>
		public string Filter
		{
			// The extension must include the '.'. For example, name "Project" with ".prj" gives
			// "Project (*.prj)|*.prj", the description|pattern pair that file dialogs expect.
			get { return string.Format("{0} (*{1})|*{1}", Name, Extension); }
		}

		/// <summary>
		/// Type name
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Provider unique identifier
		/// </summary>
		public Guid ProviderId { get; private set; }
	}
}
