/*
 * Hosts the find-invalid-objects tool: a toolbar with Analyze, Script as Alter and Script as Drop
 * buttons, a parameters panel on the left, and a results area that shows either an information
 * label or a split of the result grid and SQL viewer. The constructor builds the designer layout,
 * fills button captions from the shell's command registry, creates the presenter, hands this
 * control to it as its View and binds the child views to the presenter's sub-models. Its public
 * members let a caller toggle the buttons, cover the control with a progress control and switch
 * the results area once work finishes. Each shell command handler forwards to its toolbar button
 * by performing a click on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;

using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.Shell.Controls;
using Devart.SytaTor.FindInvalidObjects.Beaker;
using Devart.SytaTor.FindInvalidObjects.Controls;

namespace Devart.SytaTor.FindInvalidObjects.View
{
	public partial class FindInvalidObjectsView :
		XtraUserControl,
		IFindInvalidObjectsView,
		ISynchronizeInvoke
	{
		#region Constructors

		public FindInvalidObjectsView(IIocContainer container, ICommandTarget commandTarget)
		{
			// InitializeComponent must run first, because localization and command setup write to
			// the bar and buttons it creates.
			this.InitializeComponent();
			this.InitializeLocalization();
			this.InitializeCommands();
			
			// While services are unloading, only the designer layout is built: no presenter, style
			// subscription or command handlers are set up, and viewModel stays null.
			if (ServiceManager.IsUnloading)
				return;
			
			lbInformation.Text = FindInvalidObjectsSR.FeatureManual;

			// The logo image and the label's icon are prepared only inside Visual Studio; the logo
			// stays hidden until OnFirstLoad sizes and shows it under the same condition.
			if (ServiceManager.Shell != null && ServiceManager.Shell.IdeType == IdeType.VisualStudio)
			{
				pbLogo.BackgroundImage = XamlImage.Load(Resource.Devart, true);

				lbInformation.Appearance.ImageList = ServiceManager.Images.ImageList;
				lbInformation.Appearance.ImageIndex = ServiceManager.Images.GetImageIndex(22);
				lbInformation.ImageAlignToText = ImageAlignToText.LeftCenter;
			}

			lbInformation.Text = FindInvalidObjectsSR.FindInvalidObjectsViewInformationText;

			// The parameter and SQL viewer child views are bound here, but the result view gets
			// its model only later, in OnReady.
			viewModel = new FindInvalidObjectsPresenter(container);
			viewModel.View = this;
			
			parametersView.SetViewModel(viewModel.Settings);
			sqlViewer.SetViewModel(viewModel.SqlViewerViewModel);

			// Subscribe and Unsubscribe are passed so style-change notifications reach
			// OnStyleChanged; the returned handle is kept in disposible and released in Dispose.
			disposible = ServiceManager.DoWhenServiceCreated<IVisualStyleService>(Subscribe, Unsubscribe);
			// Styles are applied once from the current style; later skin changes reapply them
			// through OnStyleChanged.
			InitializeStyles(ServiceManager.VisualStyle);
			InitializeCommandHandlers(commandTarget);
		}

		#endregion
		#region Events
		#region OnSizeChanged
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Centers the label vertically in pnResults, clamped at 0: a 562-pixel panel and a
			// 100-pixel label give Top 231, while a 600-pixel label gives (562 - 600) / 2 = -19,
			// clamped to 0.
			lbInformation.Top = Math.Max(0, (pnResults.Height - lbInformation.Height) / 2);
			lbInformation.Width = pnResults.Width;
		}
		#endregion
		#region OnFirstLoad

		protected override void OnFirstLoad()
		{
			base.OnFirstLoad();

			OnSizeChanged(EventArgs.Empty);

			if (ServiceManager.Shell != null && ServiceManager.Shell.IdeType == IdeType.VisualStudio)
			{
				// The logo is made at least as tall as the toolbar strip, and its width is taken
				// from the background image, which the constructor sets only under this same
				// Visual Studio check.
				pbLogo.Height = Math.Max(standaloneBarDockControl.Height, pbLogo.Height);
				pbLogo.Width = pbLogo.BackgroundImage.Width;
				pbLogo.Visible = true;
			}
		}
		#endregion
		#endregion
		#region Properties
		#region CanAnalyze
		public bool CanAnalyze
		{
			get { return btnAnalyze.Enabled; }
			set { btnAnalyze.Enabled = value; }
		}
		#endregion
		#region CanGenerateScript
		public bool CanGenerateScript
		{
			get { return btnScriptAsAlter.Enabled; }
			// The getter reads only the alter button, and the setter sets both, so both stay in
			// step as long as only this setter changes them.
			set { btnScriptAsAlter.Enabled = btnScriptAsDrop.Enabled = value; }
		}
		#endregion
		#endregion
		#region Methods
		#region Public
		#region OnReady
		/// <summary>
		/// The result view is reloaded in both branches; a non-empty message replaces the results
		/// with the label and moves focus to the parameters, while a null or empty message shows
		/// the results and focuses them.
		/// </summary>
		public void OnReady(string infoMessage)
		{
			resultView.Reload(viewModel.ResultViewModel);
			if (!String.IsNullOrEmpty(infoMessage))
			{
				lbInformation.Visible = true;
				lbInformation.Text = infoMessage;

				splitContainer.Visible = false;
				parametersView.Focus();
			}
			else
			{
				lbInformation.Visible = false;
				splitContainer.Visible = true;
				resultView.Focus();
			}
		}
		#endregion
		#region ShowProgress
		public void ShowProgress(ProgressControl view)
		{
			// A progress control that is already a child is just shown again; otherwise it is
			// remembered, the results and label are hidden, and it is added to this control in
			// front of mainPanel.
			if (this.Controls.Contains(view))
			{
				view.Visible = true;
			}
			else
			{
				progressView = view;

				this.SuspendLayout();
				{
					splitContainer.Visible = lbInformation.Visible = false;
					Controls.Add(progressView);
					progressView.BringToFront();
				}
				this.ResumeLayout();
			}
			// mainPanel is disabled while progress is shown; the progress control sits directly on
			// this control, outside mainPanel, so disabling mainPanel does not reach it.
			mainPanel.Enabled = false;
			pnResults.Enabled = true;
		}
		#endregion
		#region HideProgress
		public void HideProgress()
		{
			// Only a control remembered by ShowProgress is removed; mainPanel is re-enabled in
			// every case.
			if (progressView != null)
			{
				this.SuspendLayout();
				{
					Controls.Remove(progressView);
				}
				this.ResumeLayout();
				progressView = null;
			}
			mainPanel.Enabled = true;
		}
		#endregion
		#endregion
		#region Internal

		internal void CloseView()
		{
			this.resultView.ClearAll();
		}

		#endregion
		#region Private

		#region InitializeLocalization
		private void InitializeLocalization()
		{
			bar.Text = FindInvalidObjectsRes.FindInvalidObjectsView_bar_Text;
		}
		#endregion
		#region InitializePresentation
		/// <summary>
		/// Initialize the presentation based on the current visual style.
		/// </summary>
		private void InitializeStyles(IVisualStyleService style)
		{
			//set images
			btnAnalyze.LargeGlyph = ServiceManager.Images.GetImage(4304, 24, 24);
			btnScriptAsAlter.LargeGlyph = ServiceManager.Images.GetImage(4302, 24, 24);
			btnScriptAsDrop.LargeGlyph = ServiceManager.Images.GetImage(4303, 24, 24);

			// Set colors
			splitContainer.BackColor =
				mainPanel.BackColor = style.GetColor(SkinColors.ButtonFace);
			// The results panel takes the skin's disabled-edit colors, while the split container
			// and main panel take button-face colors.
			splitContainer.ForeColor =
				mainPanel.ForeColor = style.GetColor(SkinColors.ButtonText);
			pnResults.BackColor = style.GetColor(SkinColors.EditControlBackColorDisabled);
			pnResults.ForeColor = style.GetColor(SkinColors.EditControlForeColorDisabled);
		}
		#endregion
		#region InitializeCommands
		private void InitializeCommands()
		{
			// Setup images
			if (ServiceManager.Images != null)
			{
				barManager.Images = ServiceManager.Images.ImageList;
			}
			// Icon scaling is turned off for this bar manager.
			barManager.GetController().PropertiesBar.ScaleIcons = false;

			// Analyze
			ICommand cmd;
			// Captions and hints come from shell commands looked up by name and category;
			// InitializeCommandHandlers registers handlers under the same pairs, so the strings
			// must match in both places.
			cmd = ServiceManager.Commands.FindCommand("FindInvalidObjectsAnalyze", "FindInvalidObjects");
			btnAnalyze.Caption = cmd.Text;
			btnAnalyze.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			btnAnalyze.Hint = cmd.ToolTip;

			// Script As Alter
			cmd = ServiceManager.Commands.FindCommand("FindInvalidObjectsScriptAsAlter", "FindInvalidObjects");
			btnScriptAsAlter.Caption = cmd.Text;
			btnScriptAsAlter.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			btnScriptAsAlter.Hint = cmd.ToolTip;

			// Script As Drop
			cmd = ServiceManager.Commands.FindCommand("FindInvalidObjectsScriptAsDrop", "FindInvalidObjects");
			btnScriptAsDrop.Caption = cmd.Text;
			btnScriptAsDrop.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			btnScriptAsDrop.Hint = cmd.ToolTip;
			
			// Each dropdown gets two items, to a query and to the clipboard; the query item must
			// stay first, because ScriptAsAlterItemClick and ScriptAsDropItemClick use
			// ItemLinks[0].
			scriptAsAlterPopupMenu = new PopupMenu(barManager);
			var item = new BarButtonItem();
			item.Caption = CommonServicesSR.ScriptChangesToQueryCmdText;
			item.Hint = CommonServicesSR.ScriptChangesToQueryCmdTooltip;
			item.ImageIndex = ServiceManager.Images.GetImageIndex(1116);
			item.ItemClick += ScriptChangesToQueryItemClick;
			scriptAsAlterPopupMenu.AddItem(item);

			item = new BarButtonItem();
			item.Caption = CommonServicesSR.ScriptChangesToClipboardCmdText;
			item.Hint = CommonServicesSR.ScriptChangesToClipboardCmdTooltip;
			item.ImageIndex = ServiceManager.Images.GetImageIndex(1115);
			item.ItemClick += ScriptChangesToClipboardItemClick;
			scriptAsAlterPopupMenu.AddItem(item);

			btnScriptAsAlter.DropDownControl = scriptAsAlterPopupMenu;

			scriptAsDropPopupMenu = new PopupMenu(barManager);
			item = new BarButtonItem();
			item.Caption = CommonServicesSR.ScriptChangesToQueryCmdText;
			item.Hint = CommonServicesSR.ScriptChangesToQueryCmdTooltip;
			item.ImageIndex = ServiceManager.Images.GetImageIndex(1116);
			item.ItemClick += ScriptChangesToQueryDropItemClick;
			scriptAsDropPopupMenu.AddItem(item);

			item = new BarButtonItem();
			item.Caption = CommonServicesSR.ScriptChangesToClipboardCmdText;
			item.Hint = CommonServicesSR.ScriptChangesToClipboardCmdTooltip;
			item.ImageIndex = ServiceManager.Images.GetImageIndex(1115);
			item.ItemClick += ScriptChangesToClipboardDropItemClick;
			scriptAsDropPopupMenu.AddItem(item);

			btnScriptAsDrop.DropDownControl = scriptAsDropPopupMenu;
		}
		#endregion
		#region InitializeStyles
		/// <summary>
		/// Subscribes to visual style changes.
		/// </summary>
		private void Subscribe(IVisualStyleService service)
		{
			service.StyleChanged += OnStyleChanged;
		}
		/// <summary>
		/// Unsubscribes from visual style changes.
		/// </summary>
		private void Unsubscribe(IVisualStyleService service)
		{
			service.StyleChanged -= OnStyleChanged;
		}
		#endregion

		#region InitializeCommandHandlers
		/// <summary>Initializes the command handlers.</summary>
		/// <param name="commandTarget">The command target.</param>
		private void InitializeCommandHandlers(ICommandTarget commandTarget)
		{
			// Subscribe for commands handlers
			// Analyze
			commandTarget.RegisterCommandHandlers(
				"FindInvalidObjectsAnalyze", "FindInvalidObjects",
				AnalyzeHandler, AnalyzeStatus);
			// Script As Alter
			commandTarget.RegisterCommandHandlers(
				"FindInvalidObjectsScriptAsAlter", "FindInvalidObjects",
				ScriptAsAlterHandler, ScriptAsAlterStatus);
			// Script As Drop
			commandTarget.RegisterCommandHandlers(
				"FindInvalidObjectsScriptAsDrop", "FindInvalidObjects",
				ScriptAsDropHandler, ScriptAsDropStatus);
		}
		#endregion
		#region AnalyzeHandler
		private void AnalyzeHandler(ICommand sender, ref CommandStatus status, object data)
		{
			// Routes the shell command through the toolbar button, so it runs the same click
			// handler as a mouse click.
			btnAnalyze.PerformClick();
			status = CommandStatus.None;
		}
		#endregion
		#region AnalyzeStatus
		private void AnalyzeStatus(ICommand sender, ref CommandStatus status, object data)
		{
			// Analyze's enabled state follows the presenter's settings, while the two script
			// commands mirror their buttons' Enabled flags.
			sender.Enabled = viewModel.Settings.AllowAnalyze;
			status = CommandStatus.None;
		}
		#endregion
		#region ScriptAsAlterHandler
		private void ScriptAsAlterHandler(ICommand sender, ref CommandStatus status, object data)
		{
			btnScriptAsAlter.PerformClick();
			status = CommandStatus.None;
		}
		#endregion
		#region ScriptAsAlterStatus
		private void ScriptAsAlterStatus(ICommand sender, ref CommandStatus status, object data)
		{
			sender.Enabled = btnScriptAsAlter.Enabled;
			status = CommandStatus.None;
		}
		#endregion
		#region ScriptAsDropHandler
		private void ScriptAsDropHandler(ICommand sender, ref CommandStatus status, object data)
		{
			btnScriptAsDrop.PerformClick();
			status = CommandStatus.None;
		}
		#endregion
		#region ScriptAsDropStatus
		private void ScriptAsDropStatus(ICommand sender, ref CommandStatus status, object data)
		{
			sender.Enabled = btnScriptAsDrop.Enabled;
			status = CommandStatus.None;
		}
		#endregion
		#region OnBtnAnalyzeItemClick
		private void OnBtnAnalyzeItemClick(object sender, EventArgs e)
		{
			// Runs from the button, the shell command and the label's hyperlink, so CanAnalyze is
			// checked here; old results are cleared before the presenter analyzes.
			if (CanAnalyze)
			{
				resultView.ClearAll();
				viewModel.Analyze();
			}
		}
		#endregion
		#region ScriptChangesToClipboardItemClick
		private void ScriptChangesToClipboardItemClick(object sender, ItemClickEventArgs e)
		{
			viewModel.CopyAlterScriptToClipboard();
		}
		#endregion
		#region ScriptChangesToQueryItemClick
		private void ScriptChangesToQueryItemClick(object sender, ItemClickEventArgs e)
		{
			viewModel.OpenAlterScriptInNewDocument();
		}
		#endregion
		#region ScriptChangesToQueryDropItemClick
		private void ScriptChangesToQueryDropItemClick(object sender, ItemClickEventArgs e)
		{
			viewModel.OpenDropScriptInNewDocument();
		}
		#endregion
		#region ScriptChangesToClipboardDropItemClick
		private void ScriptChangesToClipboardDropItemClick(object sender, ItemClickEventArgs e)
		{
			viewModel.CopyDropScriptToClipboard();
		}
		#endregion
		#region ScriptAsAlterItemClick
		private void ScriptAsAlterItemClick(object sender, ItemClickEventArgs e)
		{
			// A click on the main part of the alter button acts like the popup's first item and
			// opens the alter script in a new document; the handler it calls ignores the arguments
			// built here.
			ScriptChangesToQueryItemClick(sender, new ItemClickEventArgs(scriptAsAlterPopupMenu.ItemLinks[0].Item, scriptAsAlterPopupMenu.ItemLinks[0]));
		}
		#endregion
		#region ScriptAsDropItemClick
		private void ScriptAsDropItemClick(object sender, ItemClickEventArgs e)
		{
			// Likewise, the main part of the drop button opens the drop script in a new document.
			ScriptChangesToQueryDropItemClick(sender, new ItemClickEventArgs(scriptAsDropPopupMenu.ItemLinks[0].Item, scriptAsDropPopupMenu.ItemLinks[0]));
		}
		#endregion
		#region OnPanel1Resize
		private void OnPanel1Resize(object sender, EventArgs e)
		{
			// Keeps the first table row as tall as the toolbar strip whenever the strip resizes.
			mainPanel.RowStyles[0].Height = this.standaloneBarDockControl.Height;
		}
		#endregion
		#region OnStyleChanged
		private void OnStyleChanged(object service, EventArgs e)
		{
			InitializeStyles((IVisualStyleService)service);
		}
		#endregion
		#region OnPbLogoClick

		private void OnPbLogoClick(object sender, EventArgs e)
		{
			var cmd = new OpenUrlCommand("www.devart.com", "find_invalid_objects");
			cmd.Execute(null);
		}

		#endregion
		#region OnHyperlinkClick

		private void OnHyperlinkClick(object sender, HyperlinkClickEventArgs e)
		{
			// Any hyperlink in the information label starts an analysis; the handler reads neither
			// argument, so null and empty values are passed.
			OnBtnAnalyzeItemClick(null, EventArgs.Empty);
		}

		#endregion
		#endregion
		#endregion
		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();

				// The popup menus were created in code rather than through components, so they are
				// disposed here; disposible ends the style subscription.
				disposible.TryDispose();

				if (scriptAsAlterPopupMenu != null)
				{
					scriptAsAlterPopupMenu.Dispose();
					scriptAsAlterPopupMenu = null;
				}
				if (scriptAsDropPopupMenu != null)
				{
					scriptAsDropPopupMenu.Dispose();
					scriptAsDropPopupMenu = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion
		private PopupMenu scriptAsDropPopupMenu;
		/// <summary>
		/// Stays null if the control was built while services were unloading.
		/// </summary>
		private FindInvalidObjectsPresenter viewModel;
		private PopupMenu scriptAsAlterPopupMenu;
		/// <summary>
		/// Set only while a progress control added by ShowProgress is on screen, and cleared by
		/// HideProgress.
		/// </summary>
		private ProgressControl progressView;
		private IDisposable disposible;
	}
}
