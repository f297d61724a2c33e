/*
 * Coordinates the invalid-object search window. Search parameters come from the settings view
 * model, InvalidObjectSearch runs the search, and FindInvalidObjectsProgressPresenter supplies its
 * progress object. Found objects come back through AddResult into the result view model. The
 * result view model's selection feeds the SQL preview, and its checked count enables script
 * generation. Script commands pass the selected connection and selected results to
 * FixScriptGenerator. View must be assigned before any event arrives, since every handler calls
 * into it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.Actions;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.View
{
	internal class FindInvalidObjectsPresenter : IResultsView
	{
		/// <summary>
		/// The application-wide analyze request is subscribed here, so a request can arrive as soon
		/// as construction finishes.
		/// </summary>
		public FindInvalidObjectsPresenter(IIocContainer container)
		{
			this.search = new InvalidObjectSearch(container);
			this.progressPresenter = new FindInvalidObjectsProgressPresenter(this);
			this.navigator = container.Resolve<IObjectsExplorerNavigator>();
			this.ResultViewModel = container.Resolve<IInvalidObjectResultViewModel>();
			this.ResultViewModel.OnNavigateToExplorer += this.ResultViewModel_NavigateToExplorer;
			this.ResultViewModel.PropertyChanged += this.ResultViewModel_PropertyChanged;
			this.Settings = new FindInvalidObjectsSearchParametersViewModel(container);
			this.SqlViewerViewModel = new SqlPreviewViewModel(container);
			this.Settings.PropertyChanged += this.Settings_PropertyChanged;
            ServiceManager.Events
                .GetEvent<FindInvalidObjectsRequestedEvent>()
				.Subscribe(this.OnAnalyzeRequested, true);
		}

		public SqlPreviewViewModel SqlViewerViewModel { get; private set; }

		public IFindInvalidObjectsView View { get; set; }

		public FindInvalidObjectsSearchParametersViewModel Settings { get; private set; }

		public IInvalidObjectResultViewModel ResultViewModel { get; private set; }

		/// <summary>
		/// Reflects only the ShowProgress and HideProgress calls; the progress presenter reads it
		/// back as its own IsProgressShown.
		/// </summary>
		public bool IsBusy
		{
			get { return this.isProgressShown; }
		}

		public void ShowProgress(ProgressControl progressControl)
		{
			this.isProgressShown = true;
			this.View.ShowProgress(progressControl);
		}

		public void HideProgress()
		{
			this.isProgressShown = false;
			this.View.HideProgress();
		}

		/// <summary>
		/// Invoke runs the add on the view's thread, because this can be called while the strategy
		/// runs on a background task.
		/// </summary>
		public void AddResult(InvalidObjectModel model)
		{
			this.View.Invoke(new Action(delegate
			{
				this.ResultViewModel.AddResult(model);
			}), null);
		}

		/// <summary>
		/// Clears old results, builds parameters from the checked databases only (A checked and B
		/// unchecked gives just A), and awaits the search. The finally block also runs when the
		/// search throws, so progress is ended and a ready text shown. That text is FeatureManual
		/// after cancellation, NoneInvalidObjectsFound when no result was added, and an empty
		/// string otherwise.
		/// </summary>
		public async void Analyze()
		{
			try
			{
				this.ResultViewModel.ClearAll();
				this.SqlViewerViewModel.SelectedItems = null;
				FindInvalidObjectParameters parameters = new FindInvalidObjectParameters((from database in this.Settings.ConnectionsViewModel.ConnectionDatabases
					where database.Checked
					select database.DatabaseName).ToArray(), this.Settings.ObjectTypes.ToArray(), this.Settings.SelectedConnection.ConnectionSupport);
				IFindInvalidObjectProgress progress = this.progressPresenter.BeginProgress(parameters.Databases);
				await this.search.FindAsync(parameters, progress);
			}
			finally
			{
				// Read before EndProgress, which can detach and null the controller that
				// IsCanceled inspects, after which it would report false.
				bool allCanceled = this.progressPresenter.IsCanceled;
				this.progressPresenter.EndProgress();
				string readyText = string.Empty;
				if (allCanceled)
				{
					readyText = FindInvalidObjectsSR.FeatureManual;
				}
				else if (this.ResultViewModel.Items.Count == 0)
				{
					readyText = FindInvalidObjectsSR.NoneInvalidObjectsFound;
				}
				this.View.OnReady(readyText);
			}
		}

		private void ResultViewModel_NavigateToExplorer(object sender, EventArgs<InvalidObjectModel> e)
		{
			this.navigator.Navigate(this.Settings.SelectedConnection?.ConnectionSupport, e.Value);
		}

		/// <summary>
		/// A new connection invalidates every result, so the list and preview are cleared and the
		/// ready text is reset.
		/// </summary>
		private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedConnection")
			{
				this.ResultViewModel.ClearAll();
				this.SqlViewerViewModel.SelectedItems = null;
				this.View.OnReady(FindInvalidObjectsSR.FeatureManual);
			}
			if (e.PropertyName == "AllowAnalyze")
			{
				this.View.CanAnalyze = this.Settings.AllowAnalyze;
			}
		}

		/// <summary>
		/// The selection is mirrored into the SQL preview; the checked count, not the selection,
		/// decides whether script generation is enabled.
		/// </summary>
		private void ResultViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedItems")
			{
				this.SqlViewerViewModel.SelectedItems = this.ResultViewModel.SelectedItems;
				return;
			}
			if (e.PropertyName == "CheckedCount")
			{
				this.View.CanGenerateScript = (this.ResultViewModel.CheckedCount > 0L);
			}
		}

		internal void CopyAlterScriptToClipboard()
		{
			FixScriptGenerator.AlterScriptToClipboard(this.Settings.SelectedConnection.ConnectionSupport, this.ResultViewModel.GetSelectedResults());
		}

		internal void OpenAlterScriptInNewDocument()
		{
			FixScriptGenerator.AlterScriptToNewDocument(this.Settings.SelectedConnection.ConnectionSupport, this.ResultViewModel.GetSelectedResults());
		}

		internal void CopyDropScriptToClipboard()
		{
			FixScriptGenerator.DropScriptToClipboard(this.Settings.SelectedConnection.ConnectionSupport, this.ResultViewModel.GetSelectedResults());
		}

		internal void OpenDropScriptInNewDocument()
		{
			FixScriptGenerator.DropScriptToNewDocument(this.Settings.SelectedConnection.ConnectionSupport, this.ResultViewModel.GetSelectedResults());
		}

		/// <summary>
		/// IsProgressShown is checked again after the question returns, because the running search
		/// may finish while the dialog is open. The databases are set up whatever the answer.
		/// </summary>
		private async void OnAnalyzeRequested(FindInvalidObjectsRequest args)
		{
			if (this.progressPresenter.IsProgressShown && ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, "Analyzing is already started. Do you want to cancel current operation?") && this.progressPresenter.IsProgressShown)
			{
				this.progressPresenter.Cancel();
			}
			await this.Settings.SetupDatabasesAsync(args.Connection, args.Databases);
		}

		private bool isProgressShown;

		private InvalidObjectSearch search;

		private FindInvalidObjectsProgressPresenter progressPresenter;

		private IObjectsExplorerNavigator navigator;
	}
}
