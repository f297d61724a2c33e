/*
 * Connects the program's error list interface to the Visual Studio Error List. Errors become
 * ErrorTask entries in an ErrorListProvider, keyed by a document moniker with backslashes replaced
 * by dashes, so they can later be removed per document. Count and Window go through ErrList, a
 * wrapper over the DTE error list tool window that is created on first use. Once OnAppStarted sets
 * the disabled flag, adding errors has no effect, while clearing and removing still act on the
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Devart.Shell;

namespace Devart.SytaTor.Integration.Internal
{
	class ErrorListService: IErrorListService
	{
		private DTE2 _dte;
		private DTEEvents _events;
		private Dictionary<string, int> _limits;
		private ErrList _window;
		private bool _disabled;
		private ErrorListProvider _errorProvider;
		private object _syncRoot;

		/// <summary>
		/// Creates the wrapper on the first call and reuses it afterwards, as the Window property
		/// does.
		/// </summary>
		private ErrList Window_()
		{
			if (_window == null)
				_window = new ErrList(_dte.ToolWindows.ErrorList);
			return (_window);
		}

		#region Public members

		/// <summary>
		/// Each item goes through Add(IError), which already shows the provider, so the list is
		/// shown once per item and once more at the end.
		/// </summary>
		public void Add(IList<IError> items)
		{
			if (_disabled)
				return;
			foreach (IError item in items)
				Add(item);
			_errorProvider.Show();
		}

		public void Add(IError error)
		{
			if (_disabled)
				return;
			AddNote(error);
			_errorProvider.Show();
		}

		public void Clear()
		{
			_errorProvider.Tasks.Clear();
		}

		public int Count
		{
			get
			{
				// Reads the count from the DTE Error List window, not from this service's provider
				// tasks.
				return Window_().ErrorList().ErrorItems.Count;
			}
		}

		public event EventHandler<ErrorListEventArgs> ErrorsAdded
		{
			add { }
			remove { }
		}

		public event EventHandler<ErrorListEventArgs> ErrorsChanged
		{
			add { }
			remove { }
		}

		public event EventHandler<ErrorListEventArgs> ErrorsRemoved
		{
			add { }
			remove { }
		}

		public void ForEach(Predicate<IError> action)
		{
		}

		public void RemoveError(IError error)
		{
		}

		public void RemoveErrors(Predicate<IError> discr)
		{
		}

		public void RemoveErrors(string owner)
		{
			// The owner moniker is transformed the same way as when tasks were created, so the
			// comparison can match.
			owner = DocumentMoniker(owner);
			for (int index = 0; index < _errorProvider.Tasks.Count; index++)
			{
				if (_errorProvider.Tasks[index].Document == owner)
				{
					// Decrementing index makes the loop recheck the slot the next task slid into:
					// with matches at 0 and 1, removing 0 moves the second to 0, which is checked
					// again.
					_errorProvider.Tasks.RemoveAt(index--);
				}
			}
		}

		public void RemoveErrors(IErrorProvider provider)
		{
			// Only providers that are also IDocument have errors removed, by the document's
			// moniker; others are ignored.
			IDocument doc_ = provider as IDocument;
			if (doc_ != null)
			{
				this.RemoveErrors(doc_.Moniker);
			}
		}

		public void SelectError(IError error)
		{
		}

		public void SortErrors(Comparison<IError> cmp)
		{
		}

		public object SyncRoot
		{
			get
			{
				return _syncRoot;
			}
		}

		public IWindow Window
		{
			get
			{
				if (_window == null)
					_window = new ErrList(_dte.ToolWindows.ErrorList);
				return (_window);
			}
		}

		public IError this[int num]
		{
			get
			{
				return (null);
			}
		}

		#endregion

		#region ILoadable Members
		public void Load()
		{

		}

		public void Unload()
		{
		}
		#endregion

		#region Private members

		private void AddNote(IError error)
		{
			ErrorTask task = CreateErrorTask(error);
			_errorProvider.Tasks.Add(task);
		}

		private static string DocumentMoniker(string moniker)
		{
			// e.g. "a\b.sql" becomes "a-b.sql".
			return moniker.Replace('\\', '-');
		}

		private ErrorTask CreateErrorTask(IError error)
		{
			TaskErrorCategory category_ = TaskErrorCategory.Error;
			// Any category not listed keeps the Error default set above.
			switch(error.Category)
			{
				case Devart.Shell.ErrorCategory.Catastrophe:
				case Devart.Shell.ErrorCategory.Error:
				case Devart.Shell.ErrorCategory.Internal:
					category_ = TaskErrorCategory.Error ;
					break;
				case Devart.Shell.ErrorCategory.Note:
					category_ = TaskErrorCategory.Warning ;
					break;
				case Devart.Shell.ErrorCategory.Debug:
				case Devart.Shell.ErrorCategory.Other:
					category_ = TaskErrorCategory.Message;
					break;
			}
			ErrorTask task_ = new ErrorTask();
			task_.ErrorCategory = category_;

			task_.Category = TaskCategory.Misc;
			task_.Text = error.Description;
			task_.Document = DocumentMoniker(error.Moniker);
			task_.Line = 0;
			task_.Column = 0;
			return task_;
		}

		private void OnAppStarted()
		{
			_disabled = true;
		}

		#endregion
	}

	/// <summary>
	/// Adapts the DTE ErrorList tool window to IWindow. Visibility, activation and closing act on
	/// its parent window, while caption, help context, item code and items store nothing.
	/// </summary>
	class ErrList: IWindow, IDisposable
	{
		private ErrorList _list;
		private EventHandler _activated;
		public ErrList(ErrorList list)
		{
			_list = list;
		}
		public ErrorList ErrorList()
		{
			return(_list);
		}

		#region IWindow Members

		public void Activate()
		{
			// Activates the hosting window first, then raises Activated.
			_list.Parent.Activate();
			if (_activated != null)
				_activated(this, new EventArgs());
		}

		public string Caption
		{
			get
			{
				return (String.Empty);
			}
			set
			{
			}
		}

		public bool Close()
		{
			_list.Parent.Close(vsSaveChanges.vsSaveChangesNo);
			// Reports success as the window no longer being visible after the close request.
			return (!_list.Parent.Visible);
		}

		public IHelpContext HelpContext
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public object ItemCode
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public ICollection Items
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public void ShowNoActivate()
		{
			_list.Parent.Visible = true;
		}

		public bool Visible
		{
			get
			{
				return _list.Parent.Visible;
			}
			set
			{
				_list.Parent.Visible = value;
			}
		}

		public event EventHandler Activated
		{
			add { _activated += value; }
			remove { _activated -= value; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
