using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Base for browsing a source with a path-like structure; separator handling defaults to the
	/// local file system.
	/// </summary>
	public abstract class FileSystemBrowserProviderBase : IFileSystemBrowserProvider
	{
		#region Fields
		bool hasDrives;
        #endregion Fields

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="T:Devart.Shell.Common.FileSystemBrowserProviderBase"/> has drives.
		/// </summary>
		/// <value><c>true</c> if has drives; otherwise, <c>false</c>.</value>
		public virtual bool HasDrives
		{
			get
			{
				return this.hasDrives;
			}
			set
			{
				this.hasDrives = value;
			}
		}

		/// <summary>
		/// Gets the directory separator char.
		/// </summary>
		public virtual char DirectorySeparatorChar
		{
			get
			{
				return Path.DirectorySeparatorChar;
			}
		}
		/// <summary>
		/// Gets the directory.
		/// </summary>
		public abstract string Directory
		{
			get;
		}
		/// <summary>
		/// Gets the name of the source.
		/// </summary>
		public abstract string SourceName
		{
			get;
		}
		#endregion
		#region Methods

		/// <summary>
		/// Cancels the request
		/// </summary>
		public virtual void Cancel()
		{
		}
		/// <summary>
		/// Gets the dirs list.
		/// </summary>
		/// <param name="nodePath">The node path.</param>
		public abstract List<string> GetDirectories(string nodePath);

		/// <summary>
		/// Gets the files list.
		/// </summary>
		/// <param name="nodePath">The node path.</param>
		/// <param name="extension">The extension.</param>
		public virtual List<string> GetFiles(string nodePath, string extension)
		{
			// Sources that list files must override this; the base supports directories only.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the full path.
		/// </summary>
		/// <param name="parts">The parts.</param>
		public virtual string GetFullPath(List<string> parts)
		{
			// Joins parts with DirectorySeparatorChar, with no leading or trailing separator. For
			// example "C:", "Data" gives "C:\Data" on Windows; an empty list gives an empty
			// string.
			StringBuilder sb = new StringBuilder();
			foreach (string part in parts)
			{
				if (sb.Length > 0)
					sb.Append(this.DirectorySeparatorChar);
				sb.Append(part);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Gets the parts.
		/// </summary>
		/// <param name="path">The path.</param>
		public virtual List<string> GetParts(string path)
		{
			// Both the primary and alternate separators split the path, regardless of any override
			// of DirectorySeparatorChar.
			char[] sep = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			string pathNotEmpty = path.Trim(sep);
			// Returns null, not an empty list, for a path made only of separators or empty; a null
			// path throws at Trim.
			if (String.IsNullOrEmpty(pathNotEmpty))
				return null;
			List<string> paths = new List<string>(5);
			
			// Repeated inner separators give empty parts; for example "a//b" splits to "a", "",
			// "b".
			paths.AddRange(pathNotEmpty.Split(sep));
			return paths;
		}
		/// <summary>
		/// Determines whether [is dir in default] [the specified default directory path].
		/// </summary>
		/// <param name="defaultDirectoryPath">The default directory.</param>
		/// <param name="dir">The dir.</param>
		/// <returns>
		/// <c>true</c> if [is dir in default] [the specified default directory path]; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool IsDirInDefault(List<string> defaultDirectoryPath, string dir)
		{
			// Compares only against the first element, case-insensitively in the current culture,
			// after trimming trailing separators from dir; for example "C:\" matches a first part
			// "C:".
			return defaultDirectoryPath != null && defaultDirectoryPath.Count > 0 &&
				String.Compare(dir.TrimEnd(this.DirectorySeparatorChar), defaultDirectoryPath[0], true,
				CultureInfo.CurrentCulture) == 0;
		}
		/// <summary>
		/// Formats the selected path.
		/// </summary>
		/// <param name="text">The text.</param>
		public abstract string FormatSelectedPath(string text);

		/// <summary>
		/// Gets the name of the directory.
		/// </summary>
		/// <param name="path">The path.</param>
		public virtual string GetDirectoryName(string path)
		{
			return Path.GetDirectoryName(path);
		}
		#endregion
	}
}
