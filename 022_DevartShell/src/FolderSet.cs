using System;

namespace Devart.Shell
{
	/// <summary>
	/// Stores information and allow parsing and processing folder set string.
	/// </summary>
	public class FolderSet
	{
		#region Variables

		private string folders;

		#endregion

		#region Properties

		/// <summary>
		/// Folder colletion in a ';' delimited string.
		/// </summary>
		public string Folders
		{
			get
			{
				return folders;
			}
			set
			{
				// Null is rejected so that GetFolders and GetHashCode can read folders without a
				// null check; an empty string is still accepted.
				if (value == null)
					throw new ArgumentNullException(
						"Cannot set 'null' value into field 'folders'!");
				folders = value;
			}
		}

		/// <summary>
		/// Whether this folder is named.
		/// </summary>
		public bool IsNamed
		{
			get { return !string.IsNullOrEmpty(Name); }
		}

		/// <summary>
		/// Folder set name.
		/// </summary>
		public string Name { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Cretes an instance of <see cref="FolderSet"/> with speicified name and folders.
		/// </summary>
		/// <param name="name">Name of FolderSet.</param>
		/// <param name="folders">Folder collection string.</param>
		public FolderSet(string name, string folders)
		{
			Name = name;
			Folders = folders;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Parses folder string in <see cref="Folders"/> and returns collection.
		/// </summary>
		/// <returns>Collection of folders from <see cref="Folders"/>.</returns>
		public string[] GetFolders()
		{
			// An empty Folders value yields one empty entry, and a trailing ';' adds an empty last
			// entry, for example "a;b;" gives "a", "b", "".
			return Folders.Split(';');
		}

		/// <summary>
		/// Compares <see cref="FolderSet"/> instances
		/// </summary>
		/// <param name="obj">The object to compare with the current Folder Set</param>
		/// <returns>
		/// True if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (base.Equals(obj))
				return true;
			// Equal hash codes are treated as equality here, so two unnamed sets with colliding
			// folder strings compare equal.
			if (GetHashCode() == obj.GetHashCode())
				return true;

			FolderSet folderObj = obj as FolderSet;
			if (folderObj == null)
				return false;
			// Named sets must also have the same name to count as equal.
			if (folderObj.IsNamed != IsNamed)
				return false;
			if (IsNamed && folderObj.Name != Name)
				return false;

			if (folderObj.Folders != folders)
				return false;

			return true;
		}

		/// <summary>
		/// Gets hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode()
		{
			// An unnamed set hashes by its folder string, matching the Folders comparison in
			// Equals; a named set hashes by its name and folder string.
			if (!IsNamed)
				return folders.GetHashCode();

			return Name.GetHashCode() ^ folders.GetHashCode();
		}

		/// <summary>
		/// Gets name of the folder set if <see cref="IsNamed"/> is 'true', otherwise, <see cref="Folders"/>.
		/// </summary>
		/// <returns>Name of the set or unparsed collection of folders if <see cref="IsNamed"/> is 'false'.</returns>
		public override string ToString()
		{
			// The fallback applies only when Name is null; an empty name is returned as is, even
			// though IsNamed is then false.
			return Name ?? Folders;
		}

		#endregion
	}
}
