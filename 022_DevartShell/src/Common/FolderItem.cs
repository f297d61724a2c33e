/*
 * Represents a folder node whose list holds child files and folders, kept on disk or, when
 * virtual, only in memory. The constructor gives an existing or virtual folder edit and delete
 * rights and no overlay; a missing folder keeps the missing-folder overlay. GetPosition defines
 * the child order: folders before files, then by name. Rename moves the folder on disk or checks
 * its virtual siblings, rewrites descendant paths through ChangePath, reinserts the folder in
 * sorted position and tells the hierarchy when that position changed. AddNewFolder picks the first
 * free NewFolderN name, adds the node and starts editing its text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Devart.Shell.Common.Hierarchy;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Represents a physical or virtual folder node that contains files and folders.
	/// </summary>
	public class FolderItem : CollectionBase, INode, IHierarchyDropSource, IFileSystemObject
	{
		#region Fields

		/// <summary>
		/// CanEditText and HasDataObject compare the overlay with this value, so a folder marked
		/// missing can be neither renamed nor dragged.
		/// </summary>
		const int MissingOverlayIndex = 45;
		/// <summary>
		/// Rename rejects longer paths, and so does AddNewFolder for virtual folders.
		/// </summary>
		const int MaxPathLength = 259;

		IHierarchy parentHierarchy;
		INode parentNode;
		bool isExpanded;
		int overlayIndex;
		protected int iconIndex;
		bool hasNodes;
		protected string name;
		string path;
		DateTime modificationTime;
		bool canDeleteNode;
		bool canEditText;
		bool isVirtual;
		protected string objectType;
		protected string dataFormat = "CF_FILESYSTEM_OBJECT";

		#endregion

		#region Constructor

		/// <summary>
		/// The constructor of <see cref="FolderItem"/> class.
		/// </summary>
		/// <param name="folder">full path of the folder</param>
		/// <param name="isVirtual">flag indicating a folder that does not exist on disk</param>
		public FolderItem(string folder, bool isVirtual)
		{
			iconIndex = 31;
			// The missing overlay is cleared to -1 only for virtual or existing folders, which
			// alone receive delete and edit rights.
			overlayIndex = MissingOverlayIndex;
			this.isVirtual = isVirtual;
			// Trailing backslashes are trimmed for the stored path and the name. The raw argument is
			// still used for the existence check.
			path = folder.TrimEnd('\\');
			if (isVirtual || Directory.Exists(folder))
			{
				// A virtual folder has no disk timestamp, so modificationTime stays at default.
				if (!isVirtual)
					modificationTime = Directory.GetLastWriteTime(folder);

				canDeleteNode = true;
				canEditText = true;
				overlayIndex = -1;
			}

			objectType = "FolderItem";
			try
			{
				// If GetFileName throws ArgumentException, name stays null.
				name = System.IO.Path.GetFileName(path);
			}
			catch (ArgumentException)
			{
			}
		}

		#endregion

		#region Collection members

		[Browsable(false)]
		public DateTime ModificationTime
		{
			get
			{
				return modificationTime;
			}
			set
			{
				modificationTime = value;
			}
		}

		[Browsable(false)]
		public new int Count
		{
			get
			{
				return base.Count;
			}
		}

		[Browsable(false)]
		public new int Capacity
		{
			get
			{
				return base.Capacity;
			}
		}

		[Browsable(false)]
		public bool HasNodes
		{
			get
			{
				return hasNodes;
			}
			set
			{
				hasNodes = value;
			}
		}

		[Browsable(false)]
		public object this[int index]
		{
			get
			{
				// Reads under List.SyncRoot, as Add and AddRange do.
				lock (List.SyncRoot)
				{
					return InnerList[index];
				}
			}
		}

		[Browsable(false)]
		public bool AllowFilterChildren
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public bool AllowCountChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Folders go before the first file; otherwise an item goes before the first item of its
		/// own type whose name sorts after it in a case-sensitive comparison. For example, with
		/// [A/, C/, x.txt], folder B returns 1 and folder D returns 2 (the first file), and a file
		/// sorting last returns Count.
		/// </summary>
		public virtual int GetPosition(IFileSystemObject item)
		{
			bool isFolder = item is FolderItem;
			for (int i = 0; i < Count; i++)
			{
				if (isFolder && this[i] is FileItem)
					return i;

				if (this[i].GetType() == item.GetType() && string.Compare(item.Name, ((IFileSystemObject)this[i]).Name) < 0)
					return i;
			}

			return Count;
		}

		public int Add(IFileSystemObject item)
		{
			lock (List.SyncRoot)
			{
				return InnerList.Add(item);
			}
		}

		public void AddRange(ICollection list)
		{
			lock (List.SyncRoot)
			{
				InnerList.AddRange(list);
			}
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			if (obj == null || GetType() != obj.GetType())
				return false;

			FolderItem other = (FolderItem)obj;
			return Path == other.Path && DateTime.Compare(modificationTime, other.modificationTime) == 0;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public void Remove(object item)
		{
			InnerList.Remove(item);
		}

		public void Insert(int index, IFileSystemObject item)
		{
			if (item == null)
				return;

			// Only virtual folders reject a child whose name matches an existing child folder,
			// compared case-insensitively.
			if (isVirtual && ContainsFolder(item.Name))
			{
				string message;
				// An empty Path is the root and gets its own message.
				if (Path == "")
					message = string.Format(UtilsSR.FolderAlreadyExistsInRoot, item.Name);
				else
					message = string.Format(UtilsSR.FolderAlreadyExists, item.Name, Path);

				throw new MessageException(message);
			}

			InnerList.Insert(index, item);
		}

		/// <summary>
		/// modificationTime, isVirtual, rights and children are not copied.
		/// </summary>
		public void CopyTo(FolderItem newFolder)
		{
			newFolder.path = path;
			newFolder.name = name;
			newFolder.parentHierarchy = parentHierarchy;
			newFolder.parentNode = parentNode;
			newFolder.overlayIndex = overlayIndex;
		}

		public virtual void CreateChildren(IList list)
		{
		}

		/// <summary>
		/// Rebuilds each child path as the folder's Path plus a backslash plus the child's Name,
		/// recursing into subfolders; the root "" adds no backslash. When this folder is virtual,
		/// only child folders are rewritten and files keep their paths.
		/// </summary>
		public void ChangePath(FolderItem folderItem)
		{
			string prefix = folderItem.Path;
			if (prefix != "")
				prefix += "\\";

			foreach (IFileSystemObject item in folderItem)
			{
				if (!isVirtual || item is FolderItem)
				{
					item.Path = prefix + item.Name;
					if (item is FolderItem)
						ChangePath(item as FolderItem);
				}
			}
		}

		public void AddNewFolder()
		{
			// A folder missing from disk is marked missing instead of receiving a child.
			if (!Exists)
			{
				overlayIndex = MissingOverlayIndex;
				return;
			}

			int number = 1;
			string newPath = "";
			while (true)
			{
				newPath = Path;
				if (newPath != "")
					newPath += "\\";

				// E.g. under "C:\work", if NewFolder1 exists then NewFolder2 is tried. Virtual
				// folders check child paths case-insensitively, and physical folders check the
				// disk.
				newPath = newPath + "NewFolder" + number.ToString();
				if (!(isVirtual ? ContainsPath(newPath) : Directory.Exists(newPath)))
					break;

				number++;
			}

			try
			{
				// A physical folder is created on disk, while a virtual one only has its path
				// length checked.
				if (!isVirtual)
					Directory.CreateDirectory(newPath);
				else if (newPath.Length > MaxPathLength)
					throw new MessageException(UtilsSR.FolderNameTooLong);

				FolderItem folder = CreateNewFolder(newPath);
				folder.IsExpanded = true;
				folder.ParentNode = this;
				// The hierarchy creates the node, and the node is opened for text editing when a
				// window exists.
				INode node = ((HierarchyBase)parentHierarchy).AddObject(folder);
				if (parentHierarchy.HierarchyWindow != null)
					parentHierarchy.HierarchyWindow.EditNodeText(node);

				ParentHierarchy.UpdateNodeStatus(this);
			}
			catch (Exception ex)
			{
				// Failures are reported through ServiceManager.HandleException rather than thrown.
				ServiceManager.HandleException(this, ex);
			}
		}

		protected virtual FolderItem CreateNewFolder(string path)
		{
			return new FolderItem(path, isVirtual);
		}

		protected virtual void Rename(string text)
		{
			if (isVirtual)
				FileUtils.IsDirectoryNameValid(text, true, UtilsSR.InvalidFolderName);

			// The new path keeps the parent part of the old one, e.g. "Root\Old" renamed "New"
			// gives "Root\New", and a top-level "Old" gives "New".
			int separatorIndex = path.LastIndexOf('\\');
			string newPath = "";
			if (separatorIndex > -1)
				newPath = path.Substring(0, separatorIndex) + "\\";

			newPath += text;
			if (newPath.Length > MaxPathLength)
				throw new MessageException(UtilsSR.FolderNameTooLong);

			FolderItem parent = (FolderItem)ParentNode;
			if (!isVirtual)
			{
				try
				{
					// Disk move failures are rethrown as MessageException, and virtual folders
					// instead reject a sibling with the same path, ignoring case.
					Directory.Move(Path, newPath);
				}
				catch (Exception ex)
				{
					throw new MessageException(ex.Message, ex);
				}
			}
			else if (parent.ContainsPath(newPath))
			{
				string message;
				if (parent.Path == "")
					message = string.Format(UtilsSR.FolderAlreadyExistsInRoot, text);
				else
					message = string.Format(UtilsSR.FolderAlreadyExists, text, parent.Path);

				throw new MessageException(message);
			}

			// The sorted position is computed before and after the change; the folder is removed,
			// renamed, given new descendant paths and reinserted. A move notification is sent only
			// when the position changed, naming the preceding sibling or null at the top.
			int oldPosition = parent.GetPosition(this);
			parent.Remove(this);
			name = text;
			path = newPath;
			ChangePath(this);
			int newPosition = parent.GetPosition(this);
			parent.Insert(newPosition, this);
			int currentPosition = parent.GetPosition(this);
			if (oldPosition != currentPosition)
			{
				INode previousNode = null;
				if (newPosition != 0)
					previousNode = (INode)parent[newPosition - 1];

				((HierarchyBase)parentHierarchy).OnNodeMoved(parentNode, previousNode, this);
			}

			parentHierarchy.UpdateNodeStatus(this);
		}

		bool ContainsPath(string itemPath)
		{
			foreach (object item in this)
			{
				// Paths are compared ignoring case.
				if (string.Compare(((IFileSystemObject)item).Path, itemPath, true) == 0)
					return true;
			}

			return false;
		}

		bool ContainsFolder(string folderName)
		{
			foreach (IFileSystemObject item in this)
			{
				if (item is FolderItem && string.Compare(item.Name, folderName, true) == 0)
					return true;
			}

			return false;
		}

		#endregion

		#region INode members

		[Browsable(false)]
		public object BrowseObject
		{
			get
			{
				return BrowseComponentBuilder.GetBrowseComponent(objectType, this, Name);
			}
		}

		[Browsable(false)]
		public string DisplayText
		{
			get
			{
				return name;
			}
		}

		[Browsable(false)]
		public IHierarchy NestedHierarchy
		{
			get
			{
				return null;
			}
		}

		[Browsable(false)]
		public INode ParentNode
		{
			get
			{
				return parentNode;
			}
			set
			{
				parentNode = value;
			}
		}

		[Browsable(false)]
		public object NodeObject
		{
			get
			{
				return this;
			}
		}

		[Browsable(false)]
		public string Text
		{
			get
			{
				return name;
			}
		}

		[Browsable(false)]
		public string ToolTip
		{
			get
			{
				return DisplayText;
			}
		}

		[Browsable(false)]
		public int IconIndex
		{
			get
			{
				return iconIndex;
			}
		}

		[Browsable(false)]
		public Image Image
		{
			get
			{
				return null;
			}
		}

		[Browsable(false)]
		public int OverlayIndex
		{
			get
			{
				return overlayIndex;
			}
			set
			{
				overlayIndex = value;
			}
		}

		[Browsable(false)]
		public virtual bool CanDeleteNode
		{
			get
			{
				return canDeleteNode;
			}
			set
			{
				canDeleteNode = value;
			}
		}

		[Browsable(false)]
		public virtual bool CanEditText
		{
			get
			{
				// Renaming requires no missing overlay, an existing or virtual folder, and the
				// canEditText flag.
				return overlayIndex != MissingOverlayIndex && Exists && canEditText;
			}
			set
			{
				canEditText = value;
			}
		}

		[Browsable(false)]
		public string EditText
		{
			get
			{
				return name;
			}
			set
			{
				string text = value.TrimEnd();
				if (text == string.Empty || name == text)
					return;

				Rename(text);
			}
		}

		[Browsable(false)]
		public virtual bool HasDataObject
		{
			get
			{
				return overlayIndex != MissingOverlayIndex;
			}
		}

		[Browsable(false)]
		public bool HasNestedHierarchy
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public IHierarchy ParentHierarchy
		{
			get
			{
				return parentHierarchy;
			}
			set
			{
				parentHierarchy = value;
			}
		}

		[Browsable(false)]
		public bool IsAlwaysLeaf
		{
			get
			{
				return false;
			}
			set
			{
				// Folders can never be leaves.
				throw new NotSupportedException();
			}
		}

		[Browsable(false)]
		public bool HasReferences
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}
			set
			{
				isExpanded = value;
			}
		}

		[Browsable(false)]
		public Font Font
		{
			get
			{
				return VisualStyleConstants.FontUI;
			}
		}

		public virtual bool ConfirmDeleteNode()
		{
			return ServiceManager.Messages.AskQuestion(null, string.Format(UtilsSR.AskFolderDelete, Name));
		}

		public virtual IDataObject CreateDataObject()
		{
			DataObject dataObject = new DataObject(dataFormat, this);
			dataObject.SetData(DataFormats.UnicodeText, Path);
			return dataObject;
		}

		public void OnDelete(bool deleteNodeObject)
		{
			// Virtual folders, or a call with deleteNodeObject false, only drop the node; physical
			// folders are deleted recursively.
			if (!isVirtual && deleteNodeObject)
				DeleteDirectory(Path);

			((FolderItem)ParentNode).Remove(this);
		}

		/// <summary>
		/// Deletes contents depth-first, clearing read-only flags on files, and then removes the
		/// folder itself. Any failure stops the walk and is rethrown as MessageException, and
		/// entries deleted before the failure stay deleted.
		/// </summary>
		void DeleteDirectory(string directory)
		{
			try
			{
				foreach (string entry in Directory.GetFileSystemEntries(directory))
				{
					if (Directory.Exists(entry))
					{
						DeleteDirectory(entry);
					}
					else
					{
						if ((File.GetAttributes(entry) & FileAttributes.ReadOnly) != 0)
							File.SetAttributes(entry, FileAttributes.Normal);

						File.Delete(entry);
					}
				}

				Directory.Delete(directory);
			}
			catch (Exception ex)
			{
				throw new MessageException(ex.Message, ex);
			}
		}

		public bool OnDoubleClick()
		{
			return false;
		}

		#endregion

		#region IFileSystemObject members

		public virtual string Path
		{
			get
			{
				return path;
			}
			set
			{
				path = value;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		[Browsable(false)]
		public bool Exists
		{
			get
			{
				// A virtual folder always counts as existing.
				return isVirtual || Directory.Exists(Path);
			}
		}

		[Browsable(false)]
		IFileSystemObject IFileSystemObject.Parent
		{
			get
			{
				return (IFileSystemObject)ParentNode;
			}
			set
			{
				ParentNode = (INode)value;
			}
		}

		#endregion
	}
}
