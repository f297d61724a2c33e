/*
 * Walks the semicolon-separated folders and files named in the find parameters and supplies one
 * search target at a time. GetNextProvider first drains the current folder's FileEnumerator and
 * otherwise takes the next location entry. For a file it returns an open editor's search target or
 * a new FileItem; for a folder it starts a new enumerator filtered by the file mask. Changes to
 * the parameters' folders, mask or subfolder option restart the walk, and closing the editor of
 * the current target advances it. Moving away from a FileItem target disposes that item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Devart.Shell.Common.FindReplace;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Represents a container of files and directories
	/// that can be traversed by the find and replace engine.
	/// </summary>
	public class FileSearchProvider : ITextSearchProviderEx
	{
		#region Constructor

		/// <summary>
		/// The constructor of <see cref="FileSearchProvider"/> class.
		/// </summary>
		/// <param name="parameters">instance of find and replace parameters</param>
		public FileSearchProvider(IFindReplaceParameters parameters)
		{
			this.parameters = parameters;
			InitFields();

			// Compares case-insensitively against captured copies, so only a real change to
			// folders, mask or the subfolder option resets the walk; other option edits keep the
			// position.
			parameters.Changed += new EventHandler<FindReplaceParametersChangedEventArgs>((o, a) =>
			{
				string folders = (parameters.CurrentFolderSet != null) ? parameters.CurrentFolderSet.Folders : null;
				if (string.Compare(this.currentLocation, folders, /*ignoreCase*/ true, ServiceManager.OriginalCulture) != 0 ||
				string.Compare(this.fileMask, parameters.FileMask, /*ignoreCase*/ true, ServiceManager.OriginalCulture) != 0 ||
				(this.isSearchInSubFolders != ((parameters.Options & FindReplaceOptions.IncludeSubfolders) != 0)))
				{
					this.Reset();
					this.InitFields();
				}
			});

			// Closing an editor that serves the current target moves on to the next target.
			ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
		}

		private class FileEnumerator : IEnumerator<string>
		{
			#region Fields

			string path;
			string[] masks;
			SearchOption option;
			IEnumerator<string> subEnumerator;
			int index;

			#endregion Fields

			#region Constructor

			/// <summary>
			/// Initializes an instance of file enumerator class.
			/// </summary>
			/// <param name="path">files source path</param>
			/// <param name="mask">file mask list separated by semicolon</param>
			/// <param name="includeSub">flag indicating inclusion of subfolders</param>
			public FileEnumerator(string path, string mask, bool includeSub)
			{
				this.path = path;
				// An empty mask means "*", and "*.cs; *.txt" splits into two masks that are
				// trimmed when used; a file matching several masks is returned once for each.
				this.masks = string.IsNullOrEmpty(mask) ? new string[] { "*" } : mask.Split(';');
				this.option = includeSub ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			}

			#endregion Constructor

			#region IEnumerator<string> members

			public string Current
			{
				get
				{
					if (subEnumerator == null)
						return null;

					return subEnumerator.Current;
				}
			}

			#endregion IEnumerator<string> members

			#region IDisposable members

			public void Dispose()
			{
				Reset();
			}
			#endregion

			#region IEnumerator members

			object System.Collections.IEnumerator.Current
			{
				get
				{
					if (subEnumerator == null)
						return null;

					return subEnumerator.Current;
				}
			}

			public bool MoveNext()
			{
				if (subEnumerator == null)
				{
					// Each mask's enumeration starts lazily on the first MoveNext that needs it.
					subEnumerator = Directory.EnumerateFiles(path, masks[index].Trim(), option)
						.GetEnumerator();
				}

				bool result = subEnumerator.MoveNext();

				if (!result)
				{
					// When a mask runs out, the next one starts; e.g. with {"*.cs","*.txt"}, after
					// the last .cs file index becomes 1 and a fresh enumeration begins. Returns
					// false only after the last mask is exhausted.
					if (++index < masks.Length)
					{
						subEnumerator = null;
						return MoveNext();
					}
				}

				return result;
			}

			public void Reset()
			{
				// Returns to the first mask and releases the current enumeration; Dispose relies
				// on this.
				index = 0;
				if (subEnumerator != null)
					subEnumerator.Dispose();

				subEnumerator = null;
			}
			#endregion

		}

		#endregion

		#region ITextSearchProvider members

		public int ItemCount
		{
			get
			{
				return totalCount;
			}
		}

		public ITextSearchProvider NextTarget
		{
			get
			{
				// Each read advances the walk, and the setter disposes a FileItem it leaves
				// behind.
				this.Target = this.GetNextProvider();

				return this.target;
			}
		}

		public ITextSearchProvider SearchTarget
		{
			get
			{
				// With no current target, the walk restarts from the first location and then
				// fetches its first item.
				if (this.target == null)
					this.Reset();

				if (this.target == null)
					return this.NextTarget;

				return this.target;
			}
		}

		public bool ChangeTarget(ITextSearchProvider target)
		{
			Target = target.SearchTarget;

			return true;
		}

		public void Reset()
		{
			// locationList is kept, so the next walk starts again from its first entry.
			this.nextPosition = this.totalCount = 0;
			this.fileEnumerator = null;

			Target = null;
		}
		#endregion ITextSearchProvider members

		#region Fields

		IFindReplaceParameters parameters;

		string currentLocation;
		string fileMask;
		bool isSearchInSubFolders;

		List<string> locationList;
		int nextPosition;
		int totalCount;
		IEnumerator<string> fileEnumerator;
		ITextSearchProvider target;

		#endregion

		#region Helpers

		ITextSearchProvider GetNextProvider()
		{
			string path = null;
			// Files of the folder being enumerated come before the next location entry.
			if (fileEnumerator != null && fileEnumerator.MoveNext())
				path = fileEnumerator.Current;
			else if (locationList != null && nextPosition < locationList.Count)
				path = this.locationList[nextPosition++];

			if (path == null)
				return null;

			if (File.Exists(path))
			{
				// Counts only files handed out so far, so ItemCount grows during the walk.
				totalCount += 1;
				// A file open in an editor is searched through that editor's own target.
				ITextSearchProvider opened = FindOpenedDocument(path);
				if (opened != null)
					return opened;

				return new FileItem(path, 0);
			}
			else if (Directory.Exists(path))
			{
				fileEnumerator = new FileEnumerator(path, parameters.FileMask, isSearchInSubFolders);
				// A folder replaces the enumerator, and recursion returns its first file; paths
				// that exist as neither file nor folder are skipped by recursion.
				return GetNextProvider();
			}
			else
				return GetNextProvider();
		}

		ITextSearchProvider FindOpenedDocument(string path)
		{
			// Off the UI thread, open editors are not consulted and a FileItem is used instead.
			if (ServiceManager.SyncInvoke.InvokeRequired)
				return null;

			IDocument document = ServiceManager.Documents.FindDocument(path);
			if (document != null && document.Window != null
				&& document.Window.ActiveView != null
				&& document.Window.ActiveView.Control != null)
			{
				ITextSearchProvider provider = document.Window.ActiveView.Control as ITextSearchProvider;
				if (provider != null)
					return provider.SearchTarget;
			}

			return null;
		}

		void InitFields()
		{
			this.fileMask = parameters.FileMask;
			this.currentLocation = (parameters.CurrentFolderSet != null) ?
			   parameters.CurrentFolderSet.Folders : null;
			this.isSearchInSubFolders = (parameters.Options & FindReplaceOptions.IncludeSubfolders) != 0;
			if (!string.IsNullOrEmpty(this.currentLocation))
				this.locationList = new List<string>(currentLocation.Split(';'));
		}

		void Documents_DocumentClosed(IDocument document)
		{
			ITextSearchProvider provider = (document.Window != null && document.Window.ActiveView != null) ?
				 document.Window.ActiveView.Control as ITextSearchProvider : null;

			// Assigns the field directly, so the closed target is not passed through the disposing
			// setter.
			if (provider != null && provider.SearchTarget == this.target)
				this.target = GetNextProvider();
		}

		ITextSearchProvider Target
		{
			set
			{
				// Assigning the current target again does nothing; otherwise a FileItem being
				// replaced is disposed so its engine is released.
				if (this.target == value)
					return;

				FileItem fileItem = this.target as FileItem;
				if (fileItem != null)
					fileItem.Dispose();

				this.target = value;
			}
		}
		#endregion
	}
}
