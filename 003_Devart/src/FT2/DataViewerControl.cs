/*
 * Shows one large value, or compares two, through a set of per-format views that share a toolbar
 * of view toggles and editing commands. BeginEdit stores the values and works out read-only state.
 * It then either applies the view mode at once or, when the control is off screen, defers it until
 * the next paint, resize or window activation. ApplyCurrentMode picks a toggle from the user's
 * last choice or the detected format, and ShowSelectedView turns that toggle into an LSA key.
 * ShowView then loads the value into the matching entry of lobViews, or of lobCompareViews when a
 * second value is present, and makes it the only visible child of mainPanel. Values also arrive
 * through a subscribed set-value event, which wraps them in a new data object and calls BeginEdit
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Devart.SytaTor;
using Devart.SytaTor.DataEditor;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Microsoft.SqlServer.Types;
using DbErrorsRes = Devart.SytaTor.DbErrorsRes;
using GlossaryRes = Devart.Shell.GlossaryRes;
using ICommand = Devart.Shell.ICommand;
using Timer = System.Windows.Forms.Timer;

namespace FT2
{
	/// <summary>
	/// The tool window control; it answers text search by forwarding to the active view and passes
	/// commands the base does not handle to the visible view control.
	/// </summary>
	[ToolWindow(Id="66042C70-062A-4297-A321-E86F94885B00", ImageId=911, Name="DataViewerCaption", Resource=typeof(DataEditorSR), Feature="DataEditorModule")]
	class DataViewerControl : ToolWindowControlWithToolbar, ITextSearchProvider
	{
		/// <summary>
		/// Primary value being shown; null makes ApplyCurrentMode and ShowView hide every view. In
		/// compare mode the "save left" item writes this object.
		/// </summary>
		private Devart.SytaTor.ILobData lobData;
		/// <summary>
		/// Optional second value; when non-null ShowView uses lobCompareViews, Save becomes a
		/// dropdown, RTF is never auto-selected, and the "save right" item writes this object.
		/// </summary>
		private Devart.SytaTor.ILobData left_ilobdata;
		/// <summary>
		/// View most recently loaded by ShowView. It is set to the Hex view in InitializeViews
		/// before any command handler can run, because the update handlers read it without a null
		/// check.
		/// </summary>
		private LNl currentLobView;
		/// <summary>
		/// One view per LSA key for single-value display; the Spatial key is present only when the
		/// "LobViewerSpatial" feature is available.
		/// </summary>
		private readonly Dictionary<LSA, vN5> lobViews = new Dictionary<LSA, vN5>();
		/// <summary>
		/// Compare views keyed the same way, filled only when an ITextCompareService is registered;
		/// otherwise it stays empty and no compare view can be enabled.
		/// </summary>
		private readonly Dictionary<LSA, JSN> lobCompareViews = new Dictionary<LSA, JSN>();
		/// <summary>
		/// Set by BeginEdit when the control is not on screen; ApplyPendingMode clears it and
		/// applies the mode on the next paint, resize or activation of this window.
		/// </summary>
		private bool is_disable_logic_mode;
		private bool readOnly;
		/// <summary>
		/// Backing field of TryToLoadData; when true, BeginEdit derives read-only from the data's
		/// Editable flag and ShowView gives focus to the shown view.
		/// </summary>
		private bool detailMode;
		/// <summary>
		/// Backing field of ModifiedHightlight; when true, the cancel command stays enabled even
		/// with no modifications.
		/// </summary>
		private bool lobEditViewMode;
		/// <summary>
		/// Toggle the user last chose through a view command; once it is set, ApplyCurrentMode
		/// reuses it for every new value instead of choosing by detected format.
		/// </summary>
		private BarButtonItem currentToolBarButton;
		/// <summary>
		/// Recomputed by ShowView from whether a second value exists; the save handlers branch on
		/// it.
		/// </summary>
		private bool singleMode = true;
		/// <summary>
		/// View control currently visible in mainPanel; UpdateCommand and InvokeCommand fall back
		/// to it.
		/// </summary>
		private PL7 currentControl;
		/// <summary>
		/// Raised by the apply command; the control does not write the value itself on that path,
		/// so handlers do the work.
		/// </summary>
		public event EventHandler<DataSetterEventArgs> ApplyChangesEvent;
		/// <summary>
		/// Raised by the cancel command before the value is reloaded; a handler can set Cancel to
		/// keep the current state.
		/// </summary>
		public event EventHandler<DataSetterEventArgs> CancelChangesEvent;

		private IContainer components;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private ToolTipController toolTipController;
		private PopupMenu saveLobDataMenu;
		private BarButtonItem btLoad;
		private BarButtonItem btApply;
		private BarButtonItem btCancel;
		private BarButtonItem btSaveLeft;
		private BarButtonItem btSaveRight;
		private BarButtonItem btSave;
		private BarButtonItem btClear;
		private BarButtonItem btHex;
		private BarButtonItem btText;
		private BarButtonItem btXml;
		private BarButtonItem btImage;
		private BarButtonItem btScale;
		private BarButtonItem btRtf;
		private BarButtonItem btJson;
		private BarButtonItem btHtml;
		private BarButtonItem btSpatial;
		private BarButtonItem btPdf;
		private BarButtonItem btCopy;
		private BarButtonItem btPaste;
		private BarButtonItem btCut;
		private BarButtonItem btShowWhiteSpaces;
		private BarButtonItem btWordWrap;
		private LabelControl progressLabel;
		private Timer updateTimer;
		private XtraPanel mainPanel;

		/// <summary>
		/// Creates a read-only instance.
		/// </summary>
		public DataViewerControl() : this(true)
		{
		}
		/// <summary>
		/// The order of steps is needed. Designer components must exist before their captions are
		/// set. readOnly must be stored before InitializeViews so the views copy it. The views must
		/// exist before InitializeControls, which clears the current view and shows the initial
		/// selection.
		/// </summary>
		public DataViewerControl(bool readOnlyControl)
		{
			Tracer.WriteInfoLine("DataViewerControl: Create.");

			HelpKeyword = DbHelpKeywords.DataViewToolWindow;
			readOnly = readOnlyControl;

			InitializeComponent();
			ApplyResources();
			InitializeViews();
			InitializeControls();
			// Read-only instances never offer apply, cancel or clear; InitializeControls also
			// skips binding apply and cancel in that case.
			if(readOnlyControl)
			{
				btApply.Visibility = btCancel.Visibility = btClear.Visibility=BarItemVisibility.Never;
			}
			barManager.DockWindowTabFont = VisualStyleConstants.FontUI;
			Font = VisualStyleConstants.FontUI;
			currentToolBarButton = null;
			// Subscribing last ensures a set-value event cannot reach the control before its views
			// and buttons exist.
			SubscribeToEvents(true);
		}

		/// <summary>
		/// Host events are unsubscribed first so no activation or set-value callback reaches a
		/// control being torn down; IsDisposed guards against repeating the teardown.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && !IsDisposed)
			{
				SubscribeToEvents(false);
				lobData = null;
				// Clears every view in both dictionaries, not only the visible one.
				ClearData();
				if(barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region ToolWindowControlWithToolbar Members

		/// <summary>
		/// Matches the "LobEditor" context used for button binding and the tooltip shortcut lookup.
		/// </summary>
		public override string ShortcutContext
		{
			get
			{
				return "LobEditor";
			}
		}

		/// <summary>
		/// The base handlers take priority; the visible view control is asked only when the base
		/// does not report Handled.
		/// </summary>
		public override CommandStatus UpdateCommand(ICommand command, object param)
		{
			CommandStatus status = base.UpdateCommand(command, param);
			if(status != CommandStatus.Handled && currentControl != null)
			{
				status = currentControl.UpdateCommand(command, param);
			}
			return status;
		}

		public override CommandStatus InvokeCommand(ICommand command, object param)
		{
			CommandStatus status = base.InvokeCommand(command, param);
			if(status != CommandStatus.Handled && currentControl != null)
			{
				status = currentControl.InvokeCommand(command, param);
			}
			return status;
		}

		#endregion

		#region ~Public Properties~

		/// <summary>
		/// The setter pushes the flag into every single and compare view, including hidden ones, so
		/// a later view switch keeps the same editability.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = value;
				foreach(vN5 lobView in lobViews.Values)
				{
					lobView.ReadOnly = readOnly;
				}
				foreach(JSN compareView in lobCompareViews.Values)
				{
					compareView.ReadOnly = readOnly;
				}
				UpdateControls();
			}
		}

		public bool TryToLoadData
		{
			get
			{
				return detailMode;
			}
			set
			{
				detailMode = value;
			}
		}

		public bool ModifiedHightlight
		{
			get
			{
				return lobEditViewMode;
			}
			set
			{
				lobEditViewMode = value;
			}
		}

		/// <summary>
		/// True when either the data object or the current view reports unsaved changes; this
		/// drives the apply command's enabled state.
		/// </summary>
		internal bool Modified
		{
			get
			{
				return lobData != null && lobData.Modified || currentLobView != null && currentLobView.Modified;
			}
		}

		internal bool ContainsInvalidData
		{
			get
			{
				return lobData != null && lobData.ContainsInvalidData;
			}
		}
		#endregion

		#region ~Overriden Properties~

		/// <summary>
		/// When the focused child is a PL7, commands go to that control's own active child as
		/// ICommandTarget; the as-cast yields null when that child does not implement it.
		/// </summary>
		protected override ICommandTarget ActiveCommandTarget
		{
			get
			{
				PL7 compareControl = ActiveControl as PL7;
				if(compareControl != null)
					return compareControl.ActiveControl as ICommandTarget;
				return base.ActiveCommandTarget;
			}
		}

		#endregion
		#region ~Private Properties~
		/// <summary>
		/// The progress label doubles as a busy flag: while it is shown, the save, copy, cut and
		/// view commands are disabled.
		/// </summary>
		private bool IsProgressVisible
		{
			get
			{
				return progressLabel.Visible;
			}
		}

		#endregion

		#region ~Public Methods~

		/// <summary>
		/// Starts data editing of specified Lob.
		/// </summary>
		/// <param name="lobData"></param>
		/// <param name="left"></param>
		/// <param name="readOnly"></param>
		public void BeginEdit(Devart.SytaTor.ILobData lobData, Devart.SytaTor.ILobData left = null, bool readOnly = true)
		{
			// Both values are replaced together, so passing no second value ends compare mode.
			this.lobData = lobData;
			this.left_ilobdata = left;
			// Assigned through the property so every view picks up the flag.
			ReadOnly = readOnly;

			// With TryToLoadData, Editable overrides the readOnly argument, and either value being
			// non-editable makes the whole control read-only. Example: argument false, primary
			// Editable true, second Editable false gives false, then false | true = true.
			if(this.lobData != null && TryToLoadData)
			{
				ReadOnly = !this.lobData.Editable;
			}
			if(this.left_ilobdata != null && TryToLoadData)
			{
				ReadOnly |= !this.left_ilobdata.Editable;
			}
			if(this.left_ilobdata != null)
			{
				btSave.ButtonStyle = BarButtonStyle.DropDown;
				btSave.DropDownControl = saveLobDataMenu;
			}
			else
			{
				btSave.ButtonStyle = BarButtonStyle.Default;
				btSave.DropDownControl = null;
			}

			// Off-screen work is postponed; the flag is consumed by ApplyPendingMode.
			if(IsOnScreen == false)
			{
				is_disable_logic_mode = true;
			}
			else
			{
				ApplyCurrentMode();
			}
		}

		/// <summary>
		/// Returns the same data object whether or not edits were applied; apply first pushes
		/// pending view edits into it.
		/// </summary>
		public Devart.SytaTor.ILobData EndEdit(bool apply)
		{
			if(apply)
			{
				ApplyChanges();
			}
			return lobData;
		}

		/// <summary>
		/// Sets the value to null on the data object; requires a current value object.
		/// </summary>
		public void ClearAll()
		{
			lobData.Value = null;
		}

		/// <summary>
		/// Only a vN5 view is written back, and only when it is modified and dBw() returns true.
		/// Argument and format errors are rethrown as MessageException with the original as inner
		/// exception.
		/// </summary>
		public void ApplyChanges()
		{
			try
			{
				vN5 lobView = currentLobView as vN5;
				if(lobView != null)
				{
					if(lobView.Modified)
					{
						if(lobView.dBw())
							lobView.ApplyChanges();
					}
				}
			}
			catch(ArgumentException e)
			{
				throw new MessageException(e.Message, e);
			}
			catch(FormatException e)
			{
				throw new MessageException(e.Message, e);
			}
		}

		/// <summary>
		/// Clears the current view only; the data object is untouched.
		/// </summary>
		public void CancelChanges()
		{
			currentLobView.Clear();
		}

		#region ~Clear Data~
		public void ClearData()
		{
			lobViews.ForEach(viewModel=>viewModel.Value.Clear());
			lobCompareViews.ForEach(viewModel=>viewModel.Value.Clear());
		}
		#endregion ~Clear Data~

		#region ~Show progress string~
		/// <summary>
		/// While visible, the label disables the Hex, Text and Image toggles, and RTF as well in
		/// single mode. It is re-centered through OnResize and brought above the views.
		/// </summary>
		public void ShowProgressString(string text, bool visibility)
		{
			progressLabel.Text = text;
			progressLabel.Visible = visibility;
			btHex.Enabled = btText.Enabled = btImage.Enabled = !visibility;
			if(left_ilobdata == null)
			{
				btRtf.Enabled = !visibility;
			}
			UpdateControls();
			if(visibility)
			{
				OnResize(EventArgs.Empty);
				progressLabel.BringToFront();
			}
		}
		#endregion ~Show progress string~
		#endregion

		#region ~ITextSearchProvider Members ~
		/// <summary>
		/// Zero when the current view offers no search target.
		/// </summary>
		public int ItemCount
		{
			get
			{
				return SearchTarget == null ? 0 : SearchTarget.ItemCount;
			}
		}

		/// <summary>
		/// No chained search provider follows this one.
		/// </summary>
		public ITextSearchProvider NextTarget
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Delegates to the current view when it implements ITextSearchProvider, otherwise null.
		/// </summary>
		public ITextSearchProvider SearchTarget
		{
			get
			{
				ITextSearchProvider searchProvider = currentLobView as ITextSearchProvider;
				return searchProvider == null ? null : searchProvider.SearchTarget;
			}
		}
		#endregion ~ITextSearchProvider Members ~
		#region ~Private Methods~

		#region ~Internal Methods~
		/// <summary>
		/// Skips work when the view is already current and visible. Otherwise it reparents the view
		/// into mainPanel and shows only that child. Cast&lt;PL7&gt; requires every child of
		/// mainPanel to be a PL7.
		/// </summary>
		private void SwitchView(PL7 view)
		{
			if(currentControl != view || !currentControl.Visible)
			{
				view.Parent = mainPanel;
				foreach(PL7 item in mainPanel.Controls.Cast<PL7>())
				{
					item.Visible = (item == view);
				}
				currentControl = view;
			}
		}

		private void HideViews()
		{
			foreach(PL7 item in mainPanel.Controls.Cast<PL7>())
			{
				item.Visible = false;
			}
		}

		/// <summary>
		/// The flag is cleared before applying, so a failing mode change is not retried on every
		/// paint. Errors are reported through HandleException instead of escaping paint or resize.
		/// </summary>
		private void ApplyPendingMode()
		{
			try
			{
				if(is_disable_logic_mode)
				{
					is_disable_logic_mode = false;
					ApplyCurrentMode();
				}
			}
			catch(Exception e)
			{
				ServiceManager.HandleException(this, e);
			}
		}

		/// <summary>
		/// Run after currentLobView changes, because each button's state depends on the current
		/// view's type.
		/// </summary>
		private void UpdateToolButtons()
		{
			UpdateScaleButton();
			UpdateWhiteSpacesButton();
			UpdateWordWrapButton();
		}

		/// <summary>
		/// Priority order: the remembered user choice, then Spatial, then zero size (Text), then a
		/// supported image, Text, Xml, RTF (single mode only), Pdf, and Hex otherwise. Html and
		/// Json are never auto-selected. The toggles share GroupIndex 1, so pressing one releases
		/// the rest, and ShowSelectedView reads which one is down.
		/// </summary>
		private void ApplyCurrentMode()
		{
			if(lobData == null)
			{
				HideViews();
				return;
			}
			if(currentToolBarButton != null)
			{
				currentToolBarButton.Down = true;
				if(currentToolBarButton == btImage)
				{
					UpdateScaleButton();
				}
			}
			else if(lobData.DetectedFormat == Devart.SytaTor.LobFormat.Spatial)
			{
				btSpatial.Down = true;
			}
			else if(lobData.Size == 0)
			{
				btText.Down = true;
			}
			else if(IsSupportedImageFormat(lobData.DetectedFormat))
			{
				btImage.Down = true;
				UpdateScaleButton();
			}
			else if(lobData.DetectedFormat == Devart.SytaTor.LobFormat.Text)
			{
				btText.Down = true;
			}
			else if(lobData.DetectedFormat == Devart.SytaTor.LobFormat.Xml)
			{
				btXml.Down = true;
			}
			else if(lobData.DetectedFormat == Devart.SytaTor.LobFormat.Rtf && left_ilobdata == null)
			{
				btRtf.Down = true;
			}
			else if(lobData.DetectedFormat == Devart.SytaTor.LobFormat.Pdf)
			{
				btPdf.Down = true;
			}
			else
			{
				btHex.Down = true;
			}
			ShowSelectedView();
		}

		/// <summary>
		/// Loads the value into the view for viewType through QNL in single mode or cS5 with both
		/// values in compare mode, then fills mainPanel with it.
		/// </summary>
		private void ShowView(LSA viewType)
		{
			if(lobData == null)
			{
				HideViews();
				return;
			}
			singleMode = left_ilobdata == null;
			if(singleMode)
			{
				lobViews[viewType].QNL(lobData);
				currentLobView = lobViews[viewType];
			}
			else
			{
				lobCompareViews[viewType].cS5(lobData, left_ilobdata);
				currentLobView = lobCompareViews[viewType];
			}
			PL7 view = currentLobView.GetView();
			view.Dock = DockStyle.Fill;
			SwitchView(view);
			if(detailMode)
			{
				view.Focus();
			}
			UpdateToolButtons();
		}

		/// <summary>
		/// Layout is suspended so hiding the old view and showing the new one happen in one layout
		/// pass.
		/// </summary>
		private void ShowSelectedView()
		{
			SuspendLayout();
			bool outOfMemory = false;
			try
			{
				// The toggle test order decides the view; when none of these is down, the Image
				// view is used.
				if(btHex.Down)
					ShowView(LSA.Hex);
				else if(btText.Down)
					ShowView(LSA.Text);
				else if(btXml.Down)
					ShowView(LSA.Xml);
				else if(btHtml.Down)
					ShowView(LSA.Html);
				else if(btRtf.Down)
					ShowView(LSA.RichText);
				else if(btJson.Down)
					ShowView(LSA.Json);
				else if(btSpatial.Down)
					ShowView(LSA.Spatial);
				else if(btPdf.Down)
					ShowView(LSA.Pdf);
				else
					ShowView(LSA.Image);
			}
			catch(InsufficientMemoryException)
			{
				outOfMemory = true;
			}
			catch(OutOfMemoryException)
			{
				outOfMemory = true;
			}
			finally
			{
				ResumeLayout();
			}
			// After a memory failure, the partly loaded view is cleared, the out-of-memory text
			// replaces the views, and a collection is forced to release what the load allocated.
			if(outOfMemory)
			{
				currentLobView.Clear();
				ShowProgressString(DbErrorsRes.OutOfMemoryMessage, true);
				GC.Collect();
				return;
			}
			// A successful load hides any earlier progress or error text.
			if(lobData != null)
			{
				ShowProgressString(string.Empty, false);
			}
		}
		#endregion ~Internal Methods~

		#region ~Initialization~
		/// <summary>
		/// Builds both view sets once. Compare entries use generic tSs over the same view types as
		/// the single entries, except Text and Hex, which have their own types. currentLobView
		/// starts at Hex to match the designer's initially pressed Hex toggle.
		/// </summary>
		private void InitializeViews()
		{
			lobViews.Add(LSA.Hex, new CN3());
			lobViews.Add(LSA.Text, new L5v(TextEditorType.Text));
			lobViews.Add(LSA.Xml, new U5h());
			lobViews.Add(LSA.Html, new bNp());
			lobViews.Add(LSA.RichText, new rNH());
			lobViews.Add(LSA.Json, new XNT());
			if(ServiceManager.Features.IsAvailable("LobViewerSpatial"))
			{
				lobViews.Add(LSA.Spatial, new GNy());
			}
			lobViews.Add(LSA.Pdf, new AN2());
			lobViews.Add(LSA.Image, new bNE());
			currentLobView = lobViews[LSA.Hex];
			singleMode = true;
			if(ServiceManager.IsServiceRegistered<ITextCompareService>())
			{
				lobCompareViews.Add(LSA.Text, new lSj());
				lobCompareViews.Add(LSA.Hex, new SSF());
				lobCompareViews.Add(LSA.Xml, new tSs<U5h>());
				lobCompareViews.Add(LSA.Html, new tSs<bNp>());
				lobCompareViews.Add(LSA.RichText, new tSs<rNH>());
				lobCompareViews.Add(LSA.Json, new tSs<XNT>());
				if(ServiceManager.Features.IsAvailable("LobViewerSpatial"))
				{
					lobCompareViews.Add(LSA.Spatial, new tSs<GNy>());
				}
				lobCompareViews.Add(LSA.Pdf, new tSs<AN2>());
				lobCompareViews.Add(LSA.Image, new tSs<bNE>());
			}
			lobViews.Values.ForEach(SetViewReadOnly);
			lobCompareViews.Values.ForEach(SetCompareViewReadOnly);
		}

		private void SetViewReadOnly(vN5 view)
		{
			view.ReadOnly = readOnly;
		}

		private void SetCompareViewReadOnly(JSN view)
		{
			view.ReadOnly = readOnly;
		}

		/// <summary>
		/// Pairs each button with a command name and each name with execute and update handlers.
		/// The view names must match the cases in OnSwitchView and OnUpdateSwitchView. At
		/// construction lobData is null, so ShowSelectedView reaches ShowView(LSA.Hex), which only
		/// hides views.
		/// </summary>
		private void InitializeControls()
		{
			SuspendLayout();
			BackColor = SystemColors.ControlDark;
			ResumeLayout();
			CancelChanges();
			ShowSelectedView();
			BindButton(btLoad, "Open", "LobEditor", true, true);
			BindButton(btSave, "Save", "LobEditor", true, true);
			BindButton(btClear, "ClearAll", "LobEditor", true, true);
			// Apply and cancel are bound only for editable instances, though their handlers are
			// registered either way.
			if(!ReadOnly)
			{
				BindButton(btApply, "ApplyChanges", "DataEditor", true, true);
				BindButton(btCancel, "CancelChanges", "DataEditor", true, true);
			}
			BindButton(btCopy, "Copy", "LobEditor", true, true);
			BindButton(btPaste, "Paste", "LobEditor", true, true);
			BindButton(btCut, "Cut", "LobEditor", true, true);
			BindButton(btHex, "HexView", "LobEditor", true, true);
			BindButton(btText, "TextView", "LobEditor", true, true);
			BindButton(btXml, "XmlView", "LobEditor", true, true);
			BindButton(btHtml, "HtmlView", "LobEditor", true, true);
			BindButton(btImage, "ImageView", "LobEditor", true, true);
			BindButton(btScale, "Scale", "LobEditor", true, true);
			BindButton(btRtf, "RichTextView", "LobEditor", true, true);
			BindButton(btJson, "JsonView", "LobEditor", true, true);
			if(ServiceManager.Features.IsAvailable("LobViewerSpatial"))
			{
				BindButton(btSpatial, "SpatialView", "LobEditor", true, true);
			}
			BindButton(btShowWhiteSpaces, "ShowWhiteSpaces", "LobEditor", true, true);
			BindButton(btWordWrap, "WordWrap", "LobEditor", true, true);
			BindButton(btPdf, "PdfView", "LobEditor", true, true);
			RegisterCommandHandlers("Open", "LobEditor", new CommandHandler(OnOpen), new CommandHandler(OnUpdateOpen));
			RegisterCommandHandlers("Save", "LobEditor", new CommandHandler(OnSave), new CommandHandler(OnUpdateSave));
			RegisterCommandHandlers("ClearAll", "LobEditor", new CommandHandler(OnClearAll), new CommandHandler(OnUpdateClearAll));
			RegisterCommandHandlers("ApplyChanges", "DataEditor", new CommandHandler(OnApplyChanges), new CommandHandler(OnUpdateApplyChanges));
			RegisterCommandHandlers("CancelChanges", "DataEditor", new CommandHandler(OnCancelChanges), new CommandHandler(OnUpdateCancelChanges));
			RegisterCommandHandlers("TextView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			RegisterCommandHandlers("XmlView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			RegisterCommandHandlers("HtmlView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			RegisterCommandHandlers("RichTextView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			RegisterCommandHandlers("JsonView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			RegisterCommandHandlers("HexView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			if(ServiceManager.Features.IsAvailable("LobViewerSpatial"))
			{
				RegisterCommandHandlers("SpatialView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			}
			RegisterCommandHandlers("ImageView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
			RegisterCommandHandlers("Scale", "LobEditor", new CommandHandler(OnScale), new CommandHandler(OnUpdateScale));
			RegisterCommandHandlers("Copy", "LobEditor", new CommandHandler(OnCopy), new CommandHandler(OnUpdateCopy));
			RegisterCommandHandlers("Paste", "LobEditor", new CommandHandler(OnPaste), new CommandHandler(OnUpdatePaste));
			RegisterCommandHandlers("Cut", "LobEditor", new CommandHandler(OnCut), new CommandHandler(OnUpdateCut));
			RegisterCommandHandlers("ShowWhiteSpaces", "LobEditor", new CommandHandler(OnShowWhiteSpaces), new CommandHandler(OnUpdateShowWhiteSpaces));
			RegisterCommandHandlers("WordWrap", "LobEditor", new CommandHandler(OnWordWrap), new CommandHandler(OnUpdateWordWrap));
			RegisterCommandHandlers("PdfView", "LobEditor", new CommandHandler(OnSwitchView), new CommandHandler(OnUpdateSwitchView));
		}

		/// <summary>
		/// Replaces the designer's literal captions for the two save items with resource strings.
		/// </summary>
		private void ApplyResources()
		{
			btSaveLeft.Caption = DataEditorRes.DataViewerControl_btSaveLeft_Caption;
			btSaveRight.Caption = DataEditorRes.DataViewerControl_btSaveRight_Caption;
		}

		/// <summary>
		/// Subscribing uses the ServiceManager properties directly. Unsubscribing uses
		/// TryGetService, so teardown still works when those services are already gone. Removing
		/// with a new delegate works because delegates compare equal by target and method.
		/// </summary>
		private void SubscribeToEvents(bool subscribe)
		{
			if(subscribe)
			{
				ServiceManager.Windows.WindowActivated += new WindowEventHandler(OnWindowActivated);
				ServiceManager.Events.GetEvent<DataViewerSetValueEvent>().Subscribe(OnSetValue, ThreadOption.UIThread);
				return;
			}
			IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
			if(windowService != null)
			{
				windowService.WindowActivated -= new WindowEventHandler(OnWindowActivated);
			}
			IEventsService eventsService = ServiceManager.TryGetService<IEventsService>();
			if(eventsService != null)
			{
				eventsService.GetEvent<DataViewerSetValueEvent>().Unsubscribe(OnSetValue);
			}
		}
		#endregion ~Initialization~

		#region ~File Methods~
		/// <summary>
		/// FilterIndex is one-based and follows the order of the Filter string (Image 1, Text 2,
		/// Xml 3, RichText 4, Any 5). For example, with the Xml view current, the XML filter is
		/// preselected.
		/// </summary>
		private void LoadFromFile()
		{
			FileDialogWithEncoding dialog = new FileDialogWithEncoding();
			dialog.FileDialogType = FileDialogType.Open;
			dialog.Filter = GlossaryRes.ImageFileFilter + "|" + GlossaryRes.PlainTextFileFilter + "|" + GlossaryRes.XmlFileFilter + "|" + GlossaryRes.RichTextFileFilter + "|" + GlossaryRes.AnyFileFilter;
			if(currentLobView.JBd() == LSA.Image)
				dialog.FilterIndex = 1;
			else if(currentLobView.JBd() == LSA.Text)
				dialog.FilterIndex = 2;
			else if(currentLobView.JBd() == LSA.Xml)
				dialog.FilterIndex = 3;
			else if(currentLobView.JBd() == LSA.RichText)
				dialog.FilterIndex = 4;
			else
				dialog.FilterIndex = 5;
			dialog.CheckFileExists = true;
			dialog.RestoreDirectory = true;
			IWin32Window owner = null;
			// Editable instances own the dialog through their parent form; read-only ones, or
			// those without a form, use the main window.
			if(!readOnly)
			{
				owner = ParentForm;
			}
			if(owner == null)
			{
				owner = ServiceManager.MainWindow;
			}
			if(dialog.ShowDialog(owner) == DialogResult.OK)
			{
				// Loading with an Unknown format leaves format detection to the data object;
				// ApplyCurrentMode then re-selects a view unless the user has already chosen one.
				lobData.Load(dialog.FileName, dialog.Encoding, Devart.SytaTor.LobFormat.Unknown);
				ApplyCurrentMode();
			}
		}

		/// <summary>
		/// The format comes from the current view's CurrentFormat, else the data's detected format,
		/// else Text. A choice of encoding is offered only for text and XML.
		/// </summary>
		private void SaveToFile(Devart.SytaTor.ILobData data, string title)
		{
			FileDialogWithEncoding dialog = new FileDialogWithEncoding();
			dialog.FileDialogType = FileDialogType.Save;
			if(!string.IsNullOrEmpty(title))
			{
				dialog.Title = title;
			}
			int filterIndex;
			Devart.SytaTor.LobFormat format = currentLobView != null ? currentLobView.CurrentFormat : data != null ? data.DetectedFormat : Devart.SytaTor.LobFormat.Text;
			dialog.Filter = GetFileFilter(format, out filterIndex);
			dialog.FilterIndex = filterIndex;
			dialog.AllowChangeEncoding = data != null && (format == Devart.SytaTor.LobFormat.Text || format == Devart.SytaTor.LobFormat.Xml);
			dialog.AddExtension = true;
			dialog.CheckFileExists = false;
			dialog.CheckPathExists = true;
			dialog.OverwritePrompt = true;
			dialog.RestoreDirectory = true;
			if(dialog.ShowDialog(this, true) != DialogResult.OK)
			{
				return;
			}
			// With no data, the chosen file is created or truncated and left empty.
			if(data == null)
			{
				StreamWriter writer = null;
				try
				{
					writer = new StreamWriter(dialog.FileName, false);
				}
				catch(Exception e)
				{
					ServiceManager.Messages.ShowError(this, e);
				}
				finally
				{
					if(writer != null)
					{
						writer.Close();
					}
				}
				return;
			}
			string extension = Path.GetExtension(dialog.FileName);
			try
			{
				// The typed extension, not the filter, picks how the data is written. Image
				// extensions keep the current format, .txt and .xml save as Text in the chosen
				// encoding, and .rtf saves as RTF. Anything else, such as .jpg or .dat, saves as
				// Binary.
				switch(extension.ToLowerInvariant())
				{
					case ".bmp":
					case ".gif":
					case ".jpeg":
					case ".png":
					case ".ico":
					case ".tif":
					case ".tiff":
						data.Save(dialog.FileName, Encoding.Default, format);
						break;
					case ".txt":
					case ".xml":
						data.Save(dialog.FileName, dialog.Encoding ?? Encoding.Default, Devart.SytaTor.LobFormat.Text);
						break;
					case ".rtf":
						data.Save(dialog.FileName, Encoding.Default, Devart.SytaTor.LobFormat.Rtf);
						break;
					default:
						data.Save(dialog.FileName, Encoding.Default, Devart.SytaTor.LobFormat.Binary);
						break;
				}
			}
			catch(Exception e)
			{
				ServiceManager.Messages.ShowError(this, e);
			}
		}

		/// <summary>
		/// The binary filter always comes first. A recognised format appends one more pair and
		/// preselects it (index 2); any other format leaves only the binary filter at index 1.
		/// Example: Png yields "binary filter|PNG (*.png)|*.png" with index 2.
		/// </summary>
		private string GetFileFilter(Devart.SytaTor.LobFormat format, out int filterIndex)
		{
			StringBuilder filter = new StringBuilder();
			filter.Append(GlossaryRes.BinaryFileFilter);
			filterIndex = 2;
			switch(format)
			{
				case Devart.SytaTor.LobFormat.Gif:
					filter.Append("|GIF (*.gif)|*.gif");
					break;
				case Devart.SytaTor.LobFormat.Ico:
					filter.Append("|ICO (*.ico)|*.ico");
					break;
				case Devart.SytaTor.LobFormat.Jpeg:
					filter.Append("|JPEG (*.jpeg)|*.jpeg");
					break;
				case Devart.SytaTor.LobFormat.Png:
					filter.Append("|PNG (*.png)|*.png");
					break;
				case Devart.SytaTor.LobFormat.Bmp:
					filter.Append("|" + GlossaryRes.BitmapFileFilter);
					break;
				case Devart.SytaTor.LobFormat.Tif:
					filter.Append("|TIF (*.tif)|*.tif");
					break;
				case Devart.SytaTor.LobFormat.Rtf:
					filter.Append("|" + GlossaryRes.RichTextFileFilter);
					break;
				case Devart.SytaTor.LobFormat.Text:
					filter.Append("|" + GlossaryRes.TextFileFilter);
					break;
				case Devart.SytaTor.LobFormat.Xml:
					filter.Append("|" + GlossaryRes.XmlFileFilter);
					break;
				default:
					filterIndex = 1;
					break;
			}
			return filter.ToString();
		}
		#endregion ~File Methods~

		#region ~Clipboard Methods~
		/// <summary>
		/// Clipboard formats are tried in a fixed order: the data editor's own format (only when it
		/// holds exactly one cell), then CSV, RTF, Unicode text, plain or OEM text, and finally
		/// bitmap, DIB or TIFF images.
		/// </summary>
		private void PasteData()
		{
			if(lobData == null)
			{
				return;
			}
			bool pasted = false;
			try
			{
				if(Clipboard.ContainsData(CommonConstants.DataEditorClipboardFormat))
				{
					IList<CellData> cells = (IList<CellData>)Clipboard.GetData(CommonConstants.DataEditorClipboardFormat);
					if(cells.Count == 1)
					{
						// Byte arrays and strings become the value directly; other cell types go
						// through l4I, which needs the data object to be a Lob.
						if(cells[0].Data is byte[] || cells[0].Data is string)
						{
							lobData.Value = cells[0].Data;
							pasted = true;
						}
						else
						{
							pasted = ((Devart.SytaTor.Lob)lobData).l4I(cells[0].Data);
						}
					}
				}
				if(!pasted)
				{
					if(Clipboard.ContainsData(DataFormats.CommaSeparatedValue))
					{
						lobData.Value = Clipboard.GetText(TextDataFormat.CommaSeparatedValue);
						pasted = true;
					}
					else if(Clipboard.ContainsData(DataFormats.Rtf))
					{
						lobData.Value = Clipboard.GetText(TextDataFormat.Rtf);
						pasted = true;
					}
					else if(Clipboard.ContainsData(DataFormats.UnicodeText))
					{
						lobData.Value = Clipboard.GetText(TextDataFormat.UnicodeText);
						pasted = true;
					}
					else if(Clipboard.ContainsData(DataFormats.Text) || Clipboard.ContainsData(DataFormats.OemText))
					{
						lobData.Value = Clipboard.GetText(TextDataFormat.Text);
						pasted = true;
					}
					else if(Clipboard.ContainsData(DataFormats.Bitmap) || Clipboard.ContainsData(DataFormats.Dib) || Clipboard.ContainsData(DataFormats.Tiff))
					{
						// An image is re-encoded as PNG by default. If the current value is
						// already a supported image that can be read as an Image, its raw format
						// and detected format are kept instead. The width * height stream size is
						// only an initial capacity.
						Image image = Clipboard.GetImage();
						if(image == null)
						{
							return;
						}
						MemoryStream stream = new MemoryStream(image.Width * image.Height);
						ImageFormat imageFormat = ImageFormat.Png;
						Devart.SytaTor.LobFormat lobFormat = Devart.SytaTor.LobFormat.Png;
						if(lobData.Size != 0 && IsSupportedImageFormat(lobData.DetectedFormat))
						{
							Image currentImage = lobData.GetFormattedValue(Devart.SytaTor.LobFormat.Bmp) as Image;
							if(currentImage != null)
							{
								imageFormat = currentImage.RawFormat;
								lobFormat = lobData.DetectedFormat;
							}
						}
						image.Save(stream, imageFormat);
						lobData.Load(stream, lobFormat);
						pasted = true;
					}
				}
			}
			catch
			{
			}
			// Views are re-selected only after a successful paste.
			if(pasted)
			{
				ApplyCurrentMode();
			}
		}

		/// <summary>
		/// Pending edits are applied first so the clipboard receives the edited content.
		/// </summary>
		private void CopyData()
		{
			ApplyChanges();
			currentLobView.CopyToClipboard();
		}
		#endregion ~Clipboard Methods~

		#region ~Event Handlers~
		/// <summary>
		/// The tuple holds the value and a text form; since it is a value type, assigning Item1
		/// changes only this local copy. A null value gives an empty Lob(false) and SqlGeometry
		/// gets a geometry data object from the first database provider. Strings or types
		/// convertible to string give Lob(false). Byte arrays, Variants wrapping them, or types
		/// convertible to byte[] give Lob(true). SqlBinary is unwrapped to its bytes, and anything
		/// else falls back to the text form.
		/// </summary>
		private void OnSetValue((object, string) value)
		{
			Devart.SytaTor.ILobData newLobData;
			Type valueType = value.Item1?.GetType();
			if(value.Item1 == null)
			{
				newLobData = new Devart.SytaTor.Lob(false);
			}
			else if(valueType == typeof(SqlGeometry))
			{
				newLobData = ServiceManager.GetContainer(ServiceManager.GetService<IDatabaseProviderService>()[0].Guid).Resolve<DataEditorTableAdapter>().GetLobData(RepositoryEditorType.Geometry);
			}
			else if(valueType == typeof(string) || TypeConvertersTable.GetConverter(valueType, typeof(string)) != null)
			{
				newLobData = new Devart.SytaTor.Lob(false);
			}
			else if(valueType == typeof(byte[]) || value.Item1 is Variant variant && variant.Value is byte[] || TypeConvertersTable.GetConverter(valueType, typeof(byte[])) != null)
			{
				newLobData = new Devart.SytaTor.Lob(true);
			}
			else if(value.Item1 is SqlBinary binary)
			{
				value.Item1 = binary.Value;
				newLobData = new Devart.SytaTor.Lob(true);
			}
			else
			{
				newLobData = new Devart.SytaTor.Lob(false);
				value.Item1 = value.Item2;
			}
			newLobData.Initialize(value.Item1);
			// Externally pushed values always open read-only and without a second value.
			BeginEdit(newLobData, null, true);
		}

		/// <summary>
		/// Only tool-window activations matter; when the activated window hosts this control, any
		/// deferred mode is applied.
		/// </summary>
		private void OnWindowActivated(IWindow window)
		{
			MiscUtils.DoIfImplements<IToolWindow>(window, OnToolWindowActivated, null);
		}

		private void OnToolWindowActivated(IToolWindow toolWindow)
		{
			if(toolWindow.HostedControl == this)
			{
				ApplyPendingMode();
			}
		}

		/// <summary>
		/// Runs every 500 ms (see InitializeComponent) to refresh control state through
		/// UpdateControls.
		/// </summary>
		private void OnUpdateTimerTick(object sender, EventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Finds the toolbar item whose hint equals the tooltip text, taking the first match, and
		/// takes its command from Tag. If the "LobEditor" context has a shortcut for it, the text
		/// becomes "{tooltip} ({shortcut}).", for example "Save (Ctrl+S)".
		/// </summary>
		private void OnToolTipBeforeShow(object sender, ToolTipControllerShowEventArgs e)
		{
			BarItem item = null;
			foreach(LinkPersistInfo info in toolBar.LinksPersistInfo)
			{
				if(info.Item.Hint == e.ToolTip)
				{
					item = info.Item;
					break;
				}
			}
			if(item == null)
			{
				return;
			}
			ICommand command = item.Tag as ICommand;
			if(command == null)
			{
				return;
			}
			IShortcutManager shortcutManager = ServiceManager.TryGetService<IShortcutManager>();
			if(shortcutManager == null)
			{
				return;
			}
			IShortcutContext context = shortcutManager.Contexts["LobEditor"];
			if(context != null)
			{
				string shortcut = SytaTorUtils.GetShortcut(context.Name, command);
				if(!string.IsNullOrEmpty(shortcut))
				{
					e.ToolTip = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", command.ToolTip, shortcut);
				}
			}
		}

		/// <summary>
		/// In single mode, pending edits are applied first when editable, then the primary value is
		/// saved. In compare mode, a null sender (the Save command) or the main button saves each
		/// side whose item is enabled, each with its own dialog.
		/// </summary>
		private void OnSaveItemClick(object sender, ItemClickEventArgs e)
		{
			if(singleMode)
			{
				if(!readOnly)
				{
					ApplyChanges();
				}
				SaveToFile(lobData, string.Empty);
				return;
			}
			if(sender == null || e.Item == btSave)
			{
				if(btSaveLeft.Enabled)
				{
					SaveToFile(lobData, DataEditorSR.SaveLeftDataDilaogTitle);
				}
				if(btSaveRight.Enabled)
				{
					SaveToFile(left_ilobdata, DataEditorSR.SaveRightDataDilaogTitle);
				}
			}
			else if(e.Item == btSaveLeft)
			{
				SaveToFile(lobData, DataEditorSR.SaveLeftDataDilaogTitle);
			}
			else if(e.Item == btSaveRight)
			{
				SaveToFile(left_ilobdata, DataEditorSR.SaveRightDataDilaogTitle);
			}
		}
		#endregion ~Event Handlers~

		#region ~Command Handlers~
		private void OnOpen(ICommand command, ref CommandStatus status, object param)
		{
			LoadFromFile();
		}

		/// <summary>
		/// Loading from a file is offered only when editable.
		/// </summary>
		private void OnUpdateOpen(ICommand command, ref CommandStatus status, object param)
		{
			command.Enabled = !ReadOnly;
		}

		/// <summary>
		/// In single mode Save needs a current view that is neither null nor empty and no progress
		/// text. In compare mode the dropdown button stays enabled, and each side's item depends on
		/// that side having data.
		/// </summary>
		private void OnUpdateSave(ICommand command, ref CommandStatus status, object param)
		{
			if(singleMode)
			{
				btSave.Enabled = !IsProgressVisible && !currentLobView.IsNull && !currentLobView.IsEmpty;
				if(command != null)
				{
					command.Enabled = btSave.Enabled;
				}
			}
			else
			{
				btSave.Enabled = true;
				btSaveLeft.Enabled = !IsNullOrEmpty(lobData) && !IsProgressVisible;
				btSaveRight.Enabled = !IsNullOrEmpty(left_ilobdata) && !IsProgressVisible;
				if(command != null)
				{
					command.Enabled = btSaveLeft.Enabled || btSaveRight.Enabled;
				}
			}
		}

		/// <summary>
		/// Null arguments take the "save every enabled side" path of OnSaveItemClick.
		/// </summary>
		private void OnSave(ICommand command, ref CommandStatus status, object param)
		{
			OnSaveItemClick(null, null);
		}

		private void OnUpdateApplyChanges(ICommand command, ref CommandStatus status, object param)
		{
			command.Enabled = Modified;
		}

		private void OnUpdateCancelChanges(ICommand command, ref CommandStatus status, object param)
		{
			command.Enabled = Modified || ModifiedHightlight;
		}

		/// <summary>
		/// Raises the event only; writing the value back is left to subscribers.
		/// </summary>
		private void OnApplyChanges(ICommand command, ref CommandStatus status, object param)
		{
			ApplyChangesEvent?.Invoke(this, new DataSetterEventArgs());
		}

		/// <summary>
		/// Unless a subscriber cancels, edits are dropped without applying and the value is
		/// reloaded as editable from the data view service's active control, with no second value.
		/// </summary>
		private void OnCancelChanges(ICommand command, ref CommandStatus status, object param)
		{
			DataSetterEventArgs args = new DataSetterEventArgs();
			CancelChangesEvent?.Invoke(this, args);
			if(args.Cancel)
			{
				return;
			}
			EndEdit(false);
			BeginEdit(ServiceManager.GetService<IDataViewService>().ActiveLobDataControl.CurrentLobData, null, false);
		}

		private void OnUpdateClearAll(ICommand command, ref CommandStatus status, object param)
		{
			// Read-only instances hide Clear completely.
			if(ReadOnly)
			{
				command.Enabled = command.Visible = false;
				return;
			}
			if(currentLobView.Modified)
			{
				// While the view holds unsaved edits, Clear is offered only when the edited value
				// is not null.
				command.Enabled = command.Visible = !currentLobView.IsNull;
				return;
			}
			// With no pending edits, Clear needs non-empty data whose value is not DBNull.
			command.Enabled = command.Visible = !IsNullOrEmpty(lobData) && lobData.Value != DBNull.Value;
		}

		private void OnClearAll(ICommand command, ref CommandStatus status, object param)
		{
			ClearAll();
			UpdateControls();
		}

		/// <summary>
		/// The choice is remembered for later values. ApplyChanges runs while currentLobView is
		/// still the old view, so its edits are saved before the new view loads.
		/// </summary>
		private void OnSwitchView(ICommand command, ref CommandStatus status, object param)
		{
			switch(command.Name)
			{
				case "TextView":
					currentToolBarButton = btText;
					break;
				case "XmlView":
					currentToolBarButton = btXml;
					break;
				case "HtmlView":
					currentToolBarButton = btHtml;
					break;
				case "RichTextView":
					currentToolBarButton = btRtf;
					break;
				case "ImageView":
					currentToolBarButton = btImage;
					break;
				case "HexView":
					currentToolBarButton = btHex;
					break;
				case "JsonView":
					currentToolBarButton = btJson;
					break;
				case "SpatialView":
					currentToolBarButton = btSpatial;
					break;
				case "PdfView":
					currentToolBarButton = btPdf;
					break;
			}
			currentToolBarButton.Down = true;
			ApplyChanges();
			ShowSelectedView();
		}

		/// <summary>
		/// Availability comes from the dictionary for the current mode. In compare mode without a
		/// compare service the list is empty, so every view command is disabled. All are disabled
		/// while progress text shows or no value is set.
		/// </summary>
		private void OnUpdateSwitchView(ICommand command, ref CommandStatus status, object param)
		{
			List<LSA> availableViews = left_ilobdata == null ? new List<LSA>(lobViews.Keys) : new List<LSA>(lobCompareViews.Keys);
			if(progressLabel.Visible || lobData == null)
			{
				command.Enabled = false;
				return;
			}
			switch(command.Name)
			{
				case "TextView":
					command.Enabled = availableViews.Contains(LSA.Text);
					break;
				case "XmlView":
					command.Enabled = availableViews.Contains(LSA.Xml);
					break;
				case "HtmlView":
					command.Enabled = availableViews.Contains(LSA.Html);
					break;
				case "JsonView":
					command.Enabled = availableViews.Contains(LSA.Json);
					break;
				case "RichTextView":
					command.Enabled = availableViews.Contains(LSA.RichText);
					break;
				case "SpatialView":
					command.Enabled = availableViews.Contains(LSA.Spatial) && ServiceManager.Features.IsAvailable("LobViewerSpatial");
					break;
				case "ImageView":
					command.Enabled = availableViews.Contains(LSA.Image);
					break;
				case "HexView":
					command.Enabled = availableViews.Contains(LSA.Hex);
					break;
				case "PdfView":
					command.Enabled = availableViews.Contains(LSA.Pdf);
					break;
			}
		}

		/// <summary>
		/// Checked mirrors the current view's scaling, and is false when the view is not a T4Q.
		/// </summary>
		private void OnUpdateScale(ICommand command, ref CommandStatus status, object param)
		{
			T4Q imageView = currentLobView as T4Q;
			command.Checked = imageView != null && imageView.ScaleImage;
		}

		/// <summary>
		/// Scale is visible only while the Image toggle is down; the button's pressed state is
		/// pushed into the view so scaling carries over when the view is shown again.
		/// </summary>
		private void UpdateScaleButton()
		{
			btScale.Visibility = btImage.Down ? BarItemVisibility.Always : BarItemVisibility.Never;
			T4Q imageView = currentLobView as T4Q;
			if(btScale.Visibility == BarItemVisibility.Always && imageView != null)
			{
				imageView.ScaleImage = btScale.Down;
			}
		}

		/// <summary>
		/// Toggles scaling on the view and keeps the button's pressed state in step.
		/// </summary>
		private void OnScale(ICommand command, ref CommandStatus status, object param)
		{
			T4Q imageView = currentLobView as T4Q;
			if(imageView != null)
			{
				imageView.ScaleImage = !imageView.ScaleImage;
				btScale.Down = imageView.ScaleImage;
			}
		}

		/// <summary>
		/// Copy needs a non-null, non-empty view and no progress text; a compare view also needs
		/// ActiveEditorType other than 0.
		/// </summary>
		private void OnUpdateCopy(ICommand command, ref CommandStatus status, object param)
		{
			btCopy.Enabled = !currentLobView.IsNull && !currentLobView.IsEmpty && !IsProgressVisible;
			if(btCopy.Enabled)
			{
				JSN compareView = currentLobView as JSN;
				if(compareView != null)
				{
					btCopy.Enabled = compareView.ActiveEditorType != 0;
				}
			}
			if(command != null)
			{
				command.Enabled = btCopy.Enabled;
			}
		}

		private void OnCopy(ICommand command, ref CommandStatus status, object param)
		{
			CopyData();
		}

		/// <summary>
		/// The format list matches the formats PasteData can read, so Paste is enabled only when
		/// one of them is present and the control is editable.
		/// </summary>
		private void OnUpdatePaste(ICommand command, ref CommandStatus status, object param)
		{
			bool enabled = !ReadOnly && MiscUtils.CanPasteDataFromClipboard(new string[] { CommonConstants.DataEditorClipboardFormat, DataFormats.CommaSeparatedValue, DataFormats.Rtf, DataFormats.UnicodeText, DataFormats.Text, DataFormats.OemText, DataFormats.Bitmap, DataFormats.Dib, DataFormats.Tiff });
			btPaste.Enabled = enabled;
			if(command != null)
			{
				command.Enabled = enabled;
			}
		}

		private void OnPaste(ICommand command, ref CommandStatus status, object param)
		{
			PasteData();
		}

		/// <summary>
		/// Cut needs the same view state as Copy plus editability, since it also clears the value.
		/// </summary>
		private void OnUpdateCut(ICommand command, ref CommandStatus status, object param)
		{
			btCut.Enabled = !ReadOnly && !currentLobView.IsEmpty && !currentLobView.IsNull && !IsProgressVisible;
			if(command != null)
			{
				command.Enabled = btCut.Enabled;
			}
		}

		/// <summary>
		/// Copies first, which applies pending edits, then sets the value to null.
		/// </summary>
		private void OnCut(ICommand command, ref CommandStatus status, object param)
		{
			CopyData();
			ClearAll();
			UpdateControls();
		}

		/// <summary>
		/// Enabled only while the Text toggle is down and the current view is an F4k.
		/// </summary>
		private void OnUpdateShowWhiteSpaces(ICommand command, ref CommandStatus status, object param)
		{
			command.Enabled = btText.Down && currentLobView is F4k;
		}

		/// <summary>
		/// The button is hidden rather than just disabled outside the text view, and it mirrors the
		/// view's whitespace setting when shown.
		/// </summary>
		private void UpdateWhiteSpacesButton()
		{
			F4k textView = currentLobView as F4k;
			btShowWhiteSpaces.Enabled = btText.Down && textView != null;
			btShowWhiteSpaces.Visibility = btShowWhiteSpaces.Enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
			if(btShowWhiteSpaces.Enabled)
			{
				btShowWhiteSpaces.Down = textView.ViewWhiteSpaces;
			}
		}

		private void OnShowWhiteSpaces(ICommand command, ref CommandStatus status, object param)
		{
			F4k textView = currentLobView as F4k;
			textView.ViewWhiteSpaces = !textView.ViewWhiteSpaces;
		}

		/// <summary>
		/// Enabled under the same condition as the whitespace command.
		/// </summary>
		private void OnUpdateWordWrap(ICommand command, ref CommandStatus status, object param)
		{
			command.Enabled = btText.Down && currentLobView is F4k;
		}

		/// <summary>
		/// Shown and pressed according to the current view when it is a u4E and the Text toggle is
		/// down.
		/// </summary>
		private void UpdateWordWrapButton()
		{
			u4E textView = currentLobView as u4E;
			btWordWrap.Enabled = btText.Down && textView != null;
			btWordWrap.Visibility = btWordWrap.Enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
			if(btWordWrap.Enabled)
			{
				btWordWrap.Down = textView.WordWrap;
			}
		}

		private void OnWordWrap(ICommand command, ref CommandStatus status, object param)
		{
			u4E textView = (u4E)currentLobView;
			textView.WordWrap = !textView.WordWrap;
		}
		#endregion ~Command Handlers~

		#region ~Overriden Methods~
		/// <summary>
		/// Applying a deferred mode before drawing lets the first paint show the selected view.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			ApplyPendingMode();
			base.OnPaint(e);
		}

		/// <summary>
		/// Centers the progress label; for example, a height of 432 and a label height of 16 give
		/// Top = (432 - 16) / 2 = 208.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if(progressLabel != null)
			{
				progressLabel.Top = (Height - progressLabel.Height) / 2;
				progressLabel.Left = (Width - progressLabel.Width) / 2;
			}
			ApplyPendingMode();

		}
		#endregion ~Overriden Methods~

		#region ~Utility Methods~
		/// <summary>
		/// A zero-size value counts as empty, the same as a missing one.
		/// </summary>
		internal static bool IsNullOrEmpty(Devart.SytaTor.ILobData lobData)
		{
			return lobData == null || lobData.Size == 0;
		}

		/// <summary>
		/// These six image formats are auto-selected as images and kept when pasting an image over
		/// an existing one.
		/// </summary>
		private static bool IsSupportedImageFormat(Devart.SytaTor.LobFormat format)
		{
			switch(format)
			{
				case Devart.SytaTor.LobFormat.Bmp:
				case Devart.SytaTor.LobFormat.Gif:
				case Devart.SytaTor.LobFormat.Ico:
				case Devart.SytaTor.LobFormat.Jpeg:
				case Devart.SytaTor.LobFormat.Png:
				case Devart.SytaTor.LobFormat.Tif:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}
		#endregion ~Utility Methods~
		#endregion

		#region ~Component Designer generated code~
		/// <summary>
		/// Designer setup. The refresh timer starts at once with a 500 ms interval. The view
		/// toggles share GroupIndex 1 with Hex initially pressed, and the scale, whitespace and
		/// word-wrap buttons start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			saveLobDataMenu = new PopupMenu(barManager);
			btLoad = new BarButtonItem();
			btApply = new BarButtonItem();
			btCancel = new BarButtonItem();
			btSave = new BarButtonItem();
			btSaveLeft = new BarButtonItem();
			btSaveRight = new BarButtonItem();
			btClear = new BarButtonItem();
			btHex = new BarButtonItem();
			btPdf = new BarButtonItem();
			btText = new BarButtonItem();
			btXml = new BarButtonItem();
			btHtml = new BarButtonItem();
			btRtf = new BarButtonItem();
			btJson = new BarButtonItem();
			btSpatial = new BarButtonItem();
			btImage = new BarButtonItem();
			btCopy = new BarButtonItem();
			btPaste = new BarButtonItem();
			btCut = new BarButtonItem();
			btScale = new BarButtonItem();
			btShowWhiteSpaces = new BarButtonItem();
			btWordWrap = new BarButtonItem();
			barDockControlBottom = new BarDockControl();
			barDockControlLeft = new BarDockControl();
			barDockControlRight = new BarDockControl();
			progressLabel = new LabelControl();
			toolTipController = new ToolTipController();
			updateTimer = new Timer();
			mainPanel = new XtraPanel();
			((ISupportInitialize)barManager).BeginInit();
			((ISupportInitialize)barAndDockingController).BeginInit();
			SuspendLayout();
			// 
			// updateTimer
			// 
			updateTimer.Interval = 500;
			updateTimer.Enabled = true;
			updateTimer.Tick += new EventHandler(OnUpdateTimerTick);
			// 
			// progressLabel
			// 
			progressLabel.Visible = false;
			progressLabel.AutoSizeMode = LabelAutoSizeMode.Horizontal;
			// 
			// barManager
			// 
			barManager.Controller = barAndDockingController;
			barManager.DockControls.Add(barDockControlTop);
			barManager.DockControls.Add(barDockControlBottom);
			barManager.DockControls.Add(barDockControlLeft);
			barManager.DockControls.Add(barDockControlRight);
			barManager.Form = this;
			barManager.Items.AddRange(new BarItem[] { btLoad, btSave, btSaveLeft, btSaveRight, btApply, btCancel, btClear, btHex, btText, btXml, btHtml, btRtf, btPdf, btJson, btImage, btSpatial, btScale, btShowWhiteSpaces, btWordWrap, btCopy, btPaste, btCut });
			barManager.MenuAnimationType = AnimationType.System;
			barManager.ShowShortcutInScreenTips = false;
			barManager.ToolTipController = toolTipController;
			// 
			// toolTipController
			// 
			toolTipController.ToolTipType = ToolTipType.Standard;
			toolTipController.BeforeShow += new ToolTipControllerBeforeShowEventHandler(OnToolTipBeforeShow);
			// 
			// toolBar
			// 
			toolBar.BarName = "LobEditorBar";
			toolBar.CanDockStyle = BarCanDockStyle.Top;
			toolBar.DockCol = 0;
			toolBar.DockRow = 0;
			toolBar.DockStyle = BarDockStyle.Top;
			toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(btLoad),
				new LinkPersistInfo(btSave),
				new LinkPersistInfo(btClear),
				new LinkPersistInfo(btApply, true),
				new LinkPersistInfo(btCancel),
				new LinkPersistInfo(btCopy, true),
				new LinkPersistInfo(btPaste),
				new LinkPersistInfo(btCut),
				new LinkPersistInfo(btHex, true),
				new LinkPersistInfo(btText),
				new LinkPersistInfo(btXml),
				new LinkPersistInfo(btHtml),
				new LinkPersistInfo(btRtf),
				new LinkPersistInfo(btPdf),
				new LinkPersistInfo(btJson),
				new LinkPersistInfo(btImage),
				new LinkPersistInfo(btSpatial),
				new LinkPersistInfo(btScale),
				new LinkPersistInfo(btShowWhiteSpaces, true),
				new LinkPersistInfo(btWordWrap)});
			toolBar.OptionsBar.AllowQuickCustomization = false;
			toolBar.OptionsBar.DrawDragBorder = false;
			toolBar.OptionsBar.UseWholeRow = true;
			toolBar.OptionsBar.DisableClose = true;
			toolBar.OptionsBar.DisableCustomization = true;
			// 
			// saveLobDataMenu
			// 
			saveLobDataMenu.Name = "saveLobDataMenu";
			saveLobDataMenu.LinksPersistInfo.Add(new LinkPersistInfo(btSaveLeft));
			saveLobDataMenu.LinksPersistInfo.Add(new LinkPersistInfo(btSaveRight));
			// 
			// btLoad
			// 
			btLoad.Name = "btLoad";
			// 
			// btSave
			// 
			btSave.Enabled = false;
			btSave.Name = "btSave";
			// 
			// btSaveLeft
			// 
			btSaveLeft.Enabled = false;
			btSaveLeft.Caption = "Save Data at the &Left";
			btSaveLeft.Name = "btSaveLeft";
			btSaveLeft.ItemClick += new ItemClickEventHandler(OnSaveItemClick);
			// 
			// btSaveRight
			// 
			btSaveRight.Enabled = false;
			btSaveRight.Caption = "Save Data at the &Right";
			btSaveRight.Name = "btSaveRight";
			btSaveRight.ItemClick += new ItemClickEventHandler(OnSaveItemClick);
			// 
			// btClear
			// 
			btClear.Enabled = false;
			btClear.Name = "btClear";
			// 
			// btApply
			// 
			btApply.Name = "btApply";
			// 
			// btCancel
			// 
			btCancel.Name = "btCancel";
			// 
			// btHex
			// 
			btHex.ButtonStyle = BarButtonStyle.Check;
			btHex.Down = true;
			btHex.GroupIndex = 1;
			btHex.Name = "btHex";
			// 
			// btText
			// 
			btText.ButtonStyle = BarButtonStyle.Check;
			btText.GroupIndex = 1;
			btText.Name = "btText";
			// 
			// btXml
			// 
			btXml.ButtonStyle = BarButtonStyle.Check;
			btXml.GroupIndex = 1;
			btXml.Name = "btXml";
			// 
			// btHtml
			// 
			btHtml.ButtonStyle = BarButtonStyle.Check;
			btHtml.GroupIndex = 1;
			btHtml.Name = "btHtml";
			// 
			// btRtf
			// 
			btRtf.ButtonStyle = BarButtonStyle.Check;
			btRtf.GroupIndex = 1;
			btRtf.Name = "btRtf";
			// 
			// btJson
			// 
			btJson.ButtonStyle = BarButtonStyle.Check;
			btJson.GroupIndex = 1;
			btJson.Name = "btJson";
			// 
			// btSpatial
			// 
			btSpatial.ButtonStyle = BarButtonStyle.Check;
			btSpatial.GroupIndex = 1;
			btSpatial.Name = "btSpatial";
			// 
			// btPdf
			// 
			btPdf.ButtonStyle = BarButtonStyle.Check;
			btPdf.GroupIndex = 1;
			btPdf.Name = "btPdf";
			// 
			// btImage
			// 
			btImage.ButtonStyle = BarButtonStyle.Check;
			btImage.GroupIndex = 1;
			btImage.Name = "btImage";
			// 
			// btScale
			// 
			btScale.Visibility = BarItemVisibility.Never;
			btScale.ButtonStyle = BarButtonStyle.Check;
			btScale.Name = "btScale";
			// 
			// btCopy
			// 
			btCopy.Enabled = false;
			btCopy.ButtonStyle = BarButtonStyle.Default;
			btCopy.GroupIndex = 2;
			btCopy.Name = "btCopy";
			// 
			// btPaste
			// 
			btPaste.ButtonStyle = BarButtonStyle.Default;
			btPaste.GroupIndex = 2;
			btPaste.Name = "btPaste";
			// 
			// btCut
			// 
			btCut.Enabled = false;
			btCut.ButtonStyle = BarButtonStyle.Default;
			btCut.GroupIndex = 2;
			btCut.Name = "btCut";
			// 
			// btShowWhiteSpaces
			// 
			btShowWhiteSpaces.Visibility = BarItemVisibility.Never;
			btShowWhiteSpaces.ButtonStyle = BarButtonStyle.Check;
			btShowWhiteSpaces.Name = "btShowWhiteSpaces";
			// 
			// btWordWrap
			// 
			btWordWrap.Visibility = BarItemVisibility.Never;
			btWordWrap.ButtonStyle = BarButtonStyle.Check;
			btWordWrap.Name = "btWordWrap";
			// 
			// mainPanel
			// 
			mainPanel.BorderStyle = BorderStyle.None;
			mainPanel.Name = "mainPanel";
			mainPanel.Dock = DockStyle.Fill;
			mainPanel.Margin = new Padding(8);
			// 
			// DataViewControl
			// 
			Controls.AddRange(new Control[] { mainPanel, barDockControlLeft, barDockControlRight, barDockControlBottom, barDockControlTop, progressLabel });
			Name = "DataViewControl";
			components.Add(updateTimer);
			Size = new Size(656, 432);
			((ISupportInitialize)barManager).EndInit();
			((ISupportInitialize)barAndDockingController).EndInit();
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Carries the Cancel flag that CancelChangesEvent handlers set; OnCancelChanges reads it
		/// after raising the event.
		/// </summary>
		public class DataSetterEventArgs : EventArgs
		{
			public bool Cancel { get; set; }
		}
	}
}
