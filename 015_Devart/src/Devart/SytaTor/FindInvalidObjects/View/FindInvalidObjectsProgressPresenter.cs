/*
 * Drives the progress panel for one search run. BeginProgress creates a ProgressController for the
 * databases, copies its tasks into the bound list, forwards its InvalidObjectFound events to the
 * owner and asks the owner to show the panel. EndProgress either closes the panel or, when a task
 * ended in Error, leaves it open with an OK button that closes it later. Closing clears the list,
 * unsubscribes and disposes the controller, and tells the owner to hide the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;
using Devart.SytaTor.FindInvalidObjects;

namespace Devart.SytaTor.FindInvalidObjects.View
{
	internal class FindInvalidObjectsProgressPresenter : PresenterBase, IProgressControlPresenter, IDisposable
	{
		private BindingList<TaskViewModel> tasks;

		private ProgressController progress;

		private IResultsView owner;

		private ProgressControl progressView;

		public FindInvalidObjectsProgressPresenter(IResultsView owner)
		{
			this.owner = owner;
			this.tasks = new BindingList<TaskViewModel>();
			this.ProgressView = new ProgressControl();
			this.ProgressView.Presenter = this;
			this.ProgressView.OkClick += this.ProgressView_OkClick;
		}

		public BindingList<TaskViewModel> DataSource
		{
			get
			{
				return this.tasks;
			}
		}

		public ProgressControl ProgressView
		{
			get
			{
				return this.progressView;
			}
			private set
			{
				this.progressView = value;
			}
		}

		/// <summary>
		/// Delegates to the owner's flag instead of tracking its own, so the two cannot disagree.
		/// </summary>
		public bool IsProgressShown
		{
			get
			{
				return this.owner.IsBusy;
			}
		}

		public bool IsCanceled
		{
			get
			{
				return this.progress != null && this.progress.CancellationToken.IsCancellationRequested;
			}
		}

		public void Dispose()
		{
			this.Cancel();
			if (this.ProgressView != null)
			{
				this.ProgressView.Dispose();
				this.ProgressView = null;
			}
			this.DetachProgress();
		}

		/// <summary>
		/// While any task is in progress, this only requests cancellation and disables the button
		/// so it cannot be pressed twice; the panel stays open until EndProgress. With nothing
		/// running, it closes the panel at once.
		/// </summary>
		public void Cancel()
		{
			if (this.tasks.Any((TaskViewModel i) => i.Status == TaskState.InProgress))
			{
				this.ProgressView.CancelEnabled = false;
				if (this.progress != null)
				{
					this.progress.Cancel();
					return;
				}
			}
			else
			{
				this.CloseProgress();
			}
		}

		public void HideProgressView()
		{
			if (this.ProgressView.Parent != null)
			{
				this.ProgressView.Visible = false;
			}
		}

		public void Skip()
		{
			throw new NotSupportedException();
		}

		public IFindInvalidObjectProgress BeginProgress(IEnumerable<string> databases)
		{
			this.ProgressView.CancelEnabled = true;
			this.ProgressView.Title = FindInvalidObjectsSR.FindInvalidObjectsProgressTitle;
			// Changes are batched between BeginUpdate and EndUpdate, and the finally makes
			// EndUpdate run even if building the controller throws.
			this.ProgressView.BeginUpdate();
			try
			{
				this.tasks.Clear();
				this.progress = new ProgressController(databases);
				this.progress.InvalidObjectFound += this.Progress_InvalidObjectFound;
				for (int i = 0; i < this.progress.Tasks.Count<TaskViewModel>(); i++)
				{
					this.tasks.Add(this.progress.Tasks.ElementAt(i));
				}
			}
			finally
			{
				this.ProgressView.EndUpdate();
			}
			this.owner.ShowProgress(this.ProgressView);
			return this.progress;
		}

		public void EndProgress()
		{
			if (!this.HasCanceledTasks())
			{
				this.CloseProgress();
				return;
			}
			this.ProgressView.SetOkVisible();
		}

		private void CloseProgress()
		{
			this.ProgressView.BeginUpdate();
			try
			{
				this.tasks.Clear();
				this.DetachProgress();
				this.owner.HideProgress();
			}
			finally
			{
				this.ProgressView.EndUpdate();
			}
		}

		private void DetachProgress()
		{
			if (this.progress != null)
			{
				this.progress.InvalidObjectFound -= this.Progress_InvalidObjectFound;
				this.progress.Dispose();
				this.progress = null;
			}
		}

		/// <summary>
		/// Returns true at the first task whose Status is Error; an empty list gives false.
		/// </summary>
		private bool HasCanceledTasks()
		{
			foreach (TaskViewModel task in this.tasks)
			{
				if (task.Status == TaskState.Error)
				{
					return true;
				}
			}
			return false;
		}

		private void Progress_InvalidObjectFound(object sender, EventArgs<InvalidObjectModel> e)
		{
			this.owner.AddResult(e.Value);
		}

		private void ProgressView_OkClick(object sender, EventArgs e)
		{
			this.CloseProgress();
		}
	}
}
