/*
 * Represents a file as a node in a hierarchy and as a search target that holds a single item. The
 * constructor records the file's last write time when the file exists, and Equals compares that
 * time along with the path. Rename and OnDelete change the disk first and then update the
 * hierarchy or the parent folder. Find keeps a FindTextInFileEngine in findEngine so that FindNext
 * can continue from it, and ReleaseFile or Dispose frees that engine; FindAll and ReplaceAll each
 * use their own short-lived engine. Current text, selection and navigation come from an editor for
 * the same path when one is open or gets opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Devart.Shell.Common.FindReplace;
using Devart.Shell.Common.FindReplace.Engines;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Represents a file node that can be shown in a hierarchy and searched.
	/// </summary>
	public class FileItem : Node, IFileSystemObject, ITextSearchProvider, ISearchable, IDisposable
	{
		#region Fields

		/// <summary>
		/// OverlayIndex returns this value while the file is absent, and HasDataObject compares
		/// against it, so a missing file offers no drag data.
		/// </summary>
		const int MissingOverlayIndex = 45;

		DateTime modificationTime;
		string path;
		string name;
		protected string objectType;
		FindTextInFileEngine findEngine;
		protected string dataFormat = "CF_FILESYSTEM_OBJECT";

		#endregion

		#region Constructor

		/// <summary>
		/// The constructor of <see cref="FileItem"/> class.
		/// </summary>
		/// <param name="filePath">full path of the file</param>
		/// <param name="iconIndex">index of the node icon</param>
		public FileItem(string filePath, int iconIndex)
			: base(null)
		{
			// The node object is this item itself.
			NodeObject = this;
			this.iconIndex = iconIndex;
			this.path = filePath;
			// For a missing file, modificationTime stays at default(DateTime).
			if (Exists)
				this.modificationTime = File.GetLastWriteTime(filePath);

			objectType = "FileItem";
		}

		#endregion

		#region Public members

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

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			if (obj == null || GetType() != obj.GetType())
				return false;

			FileItem other = (FileItem)obj;
			// Equal only when the path strings match exactly and the recorded write times are
			// identical, so the same path with a different timestamp compares unequal.
			return Path == other.Path && DateTime.Compare(modificationTime, other.modificationTime) == 0;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Copies location, name, overlay and parents only; iconIndex, objectType and findEngine
		/// are not copied.
		/// </summary>
		public virtual void CopyTo(FileItem newFileItem)
		{
			newFileItem.modificationTime = modificationTime;
			newFileItem.path = path;
			newFileItem.name = name;
			newFileItem.overlayIndex = overlayIndex;
			newFileItem.ParentHierarchy = ParentHierarchy;
			newFileItem.ParentNode = ParentNode;
		}

		public override string ToString()
		{
			return Name;
		}

		#endregion

		#region Node members

		protected virtual void Rename(string text)
		{
			// The new name stays in the same directory, e.g. C:\a\b.txt renamed to c.txt gives
			// C:\a\c.txt.
			string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), text);
			if (path == newPath)
				return;

			// CanEditText is Exists, so for a missing file the disk move is skipped and only the
			// stored path and name change.
			if (CanEditText)
			{
				try
				{
					File.Move(path, newPath);
				}
				catch (Exception ex)
				{
					throw new MessageException(ex.Message, ex);
				}
			}

			path = newPath;
			name = System.IO.Path.GetFileName(path);
			// The hierarchy is refreshed only after path and name hold the new values.
			ParentHierarchy.UpdateNodeStatus(this);
		}

		[Browsable(false)]
		public override object BrowseObject
		{
			get
			{
				return BrowseComponentBuilder.GetBrowseComponent(objectType, this, Name);
			}
		}

		[Browsable(false)]
		public override bool CanDeleteNode
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		public override bool CanEditText
		{
			get
			{
				return Exists;
			}
		}

		[Browsable(false)]
		public override bool HasDataObject
		{
			get
			{
				return OverlayIndex != MissingOverlayIndex;
			}
		}

		[Browsable(false)]
		public override string EditText
		{
			get
			{
				return name;
			}
			set
			{
				// Trailing whitespace is dropped, and an empty or unchanged name is ignored, so
				// Rename never receives either.
				string text = value.TrimEnd();
				if (text == string.Empty || name == text)
					return;

				Rename(text);
			}
		}

		[Browsable(false)]
		public override int OverlayIndex
		{
			get
			{
				// Existence is checked on every read, so the overlay follows the disk.
				if (!Exists)
					return MissingOverlayIndex;

				return overlayIndex;
			}
		}

		public override IDataObject CreateDataObject()
		{
			// The item travels under dataFormat and its path as Unicode text, so a target that
			// reads only text still gets the full path.
			DataObject dataObject = new DataObject(dataFormat, this);
			dataObject.SetData(DataFormats.UnicodeText, Path);
			return dataObject;
		}

		public override void OnDelete(bool deleteNodeObject)
		{
			// With deleteNodeObject false, only the node is removed and the file stays on disk.
			if (deleteNodeObject)
			{
				try
				{
					// File.Delete fails on a read-only file, so that attribute is cleared first.
					if (Exists && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
						File.SetAttributes(path, FileAttributes.Normal);

					File.Delete(path);
				}
				catch (Exception ex)
				{
					throw new MessageException(ex.Message, ex);
				}
			}

			((FolderItem)ParentNode).Remove(this);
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
				// Derived from Path on first read, or after the name has been emptied, and then
				// cached, so a later Path change does not refresh a cached name.
				if (string.IsNullOrEmpty(name))
					name = System.IO.Path.GetFileName(Path);

				return name;
			}
			set
			{
				name = value;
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

		[Browsable(false)]
		public virtual bool Exists
		{
			get
			{
				// Queries the file system on each call; CanEditText, OverlayIndex and
				// HasDataObject all depend on it.
				return File.Exists(Path);
			}
		}

		#endregion

		#region IDisposable members

		public void Dispose()
		{
			ReleaseFile();
		}

		/// <summary>
		/// Safe to call repeatedly: the engine is disposed once and the field is then cleared.
		/// </summary>
		public void ReleaseFile()
		{
			if (findEngine != null)
				findEngine.Dispose();

			findEngine = null;
		}

		#endregion

		#region ITextSearchProvider members

		[Browsable(false)]
		public int ItemCount
		{
			get
			{
				// A file is one search item, and a null NextTarget means no target follows it.
				return 1;
			}
		}

		[Browsable(false)]
		public ITextSearchProvider NextTarget
		{
			get
			{
				return null;
			}
		}

		[Browsable(false)]
		public ITextSearchProvider SearchTarget
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region ISearchable members

		[Browsable(false)]
		public FindReplaceOperations SupportedOperations
		{
			get
			{
				return FindReplaceOperations.Find | FindReplaceOperations.FindAll | FindReplaceOperations.Replace;
			}
		}

		[Browsable(false)]
		public string Moniker
		{
			get
			{
				return path;
			}
		}

		[Browsable(false)]
		public string DocumentView
		{
			get
			{
				return "Text";
			}
		}

		[Browsable(false)]
		public Guid EditorFactoryId
		{
			get
			{
				// Files matching FileUtils.IsSytaTorXmlFile get a specific editor factory, and
				// other files get Guid.Empty.
				if (FileUtils.IsSytaTorXmlFile(path))
					return new Guid("87A1D022-9A78-4341-A418-5832CAFB12AD");

				return Guid.Empty;
			}
		}

		[Browsable(false)]
		public string CurrentText
		{
			get
			{
				// Returns text only from an already open editor; the file is not read from disk
				// here.
				ISearchable searchable = OpenedSearchable;
				if (searchable == null)
					return string.Empty;

				return searchable.CurrentText;
			}
		}

		[Browsable(false)]
		public ITargetSelection TargetSelection
		{
			get
			{
				ISearchable searchable = OpenedSearchable;
				if (searchable == null)
					return null;

				return searchable.TargetSelection;
			}
		}

		public bool Find(IFindReplaceParameters parameters)
		{
			// The previous engine is disposed before it is replaced, so FindNext always continues
			// the most recent search.
			ReleaseFile();
			findEngine = new FindTextInFileEngine(this, parameters);
			return FindNext();
		}

		public bool FindAll(IFindReplaceParameters parameters, ISearchResultSet results)
		{
			// Uses a separate engine that is disposed on return, leaving findEngine untouched.
			using (FindTextInFileEngine engine = new FindTextInFileEngine(this, parameters))
			{
				return engine.FindAll(results);
			}
		}

		public bool FindNext()
		{
			bool found = false;
			// FindNext returns false when Find has not been called.
			if (findEngine != null)
				found = !findEngine.Find().IsEmpty;

			return found;
		}

		public void GoToResult(ISearchResult searchResult)
		{
			// Opens or reuses the editor for this path and navigates only when a searchable text
			// view results.
			ISearchable searchable = OpenSearchableEditor();
			if (searchable != null)
				searchable.GoToResult(searchResult);
		}

		public void HighlightMatch(TextSpan matchSpan)
		{
			ISearchable searchable = OpenSearchableEditor();
			if (searchable != null)
				searchable.HighlightMatch(matchSpan);
		}

		public int MarkAll(IFindReplaceParameters parameters, bool clearPrevious)
		{
			return 0;
		}

		public bool ReplaceCurrent(IFindReplaceParameters parameters)
		{
			return false;
		}

		public int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet results)
		{
			int count = 0;
			// The engine writes the replaced content to a unique temp file, which ReplaceFileWith
			// later swaps in.
			string tempFile = FileUtils.GetUniqueFileNameInTempDirectory(".tmp");
			using (FindTextInFileEngine engine = new FindTextInFileEngine(this, parameters))
			{
				count = engine.ReplaceAll(results, tempFile);
			}

			// On cancellation the count is returned and the original file is left unchanged.
			if (parameters.CancelRequested)
				return count;

			// The file is swapped only when something was replaced and KeepOpen is not set; a
			// failed swap reports zero replacements.
			if (count > 0 && (parameters.Options & FindReplaceOptions.KeepOpen) == 0 && !ReplaceFileWith(tempFile))
				count = 0;

			return count;
		}

		public void TrackResults(IList<ISearchResult> results)
		{
		}

		#endregion

		#region Helpers

		ISearchable OpenedSearchable
		{
			get
			{
				IDocument document = FindOpenedDocument();
				if (document == null)
					return null;

				// Only a text-editor view qualifies, and any other active view yields null.
				ITextSearchProvider provider = document.Window.ActiveView.Control as ITextSearchProvider;
				if (provider == null || !(provider is ITextEditor))
					return null;

				return provider.SearchTarget as ISearchable;
			}
		}

		IDocument FindOpenedDocument()
		{
			IDocument document = ServiceManager.Documents.FindDocument(path);
			if (document == null)
				return null;

			// For a restorable document the window is activated and the document is looked up
			// again, and the result of that second lookup is returned.
			if (document is IRestorableDocument)
			{
				document.Window.Activate();
				document = ServiceManager.Documents.FindDocument(path);
			}

			return document;
		}

		ISearchable OpenSearchableEditor()
		{
			// The window is shown without activation only when the opened editor yields a
			// searchable target.
			IDocumentWindow window = ServiceManager.UIShell.OpenEditor(path, DocumentView, EditorFactoryId, null, null, null, true);
			ISearchable searchable = OpenedSearchable;
			if (window != null && searchable != null)
				window.ShowNoActivate();

			return searchable;
		}

		bool ReplaceFileWith(string tempFile)
		{
			bool moved = false;
			// The temp file is first moved into the target's own directory, so the swap happens
			// within that directory.
			string localTempFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), System.IO.Path.GetFileName(tempFile));
			try
			{
				File.Move(tempFile, localTempFile);
				// moved records whether the local copy exists, so finally removes any leftover,
				// for example when File.Replace throws.
				moved = File.Exists(localTempFile);
				File.Replace(localTempFile, path, null);
				return true;
			}
			catch (IOException)
			{
				// Only IOException becomes false; other exceptions propagate after the cleanup in
				// finally.
				return false;
			}
			finally
			{
				if (moved)
					File.Delete(localTempFile);
			}
		}

		#endregion
	}
}
