/*
 * Hosts a tool window that shows one LOB value, or two values side by side for comparison, through
 * a set of switchable representations (hex, text, XML, HTML, rich text, JSON, PDF, image, and
 * spatial when that feature is on). Callers load data with BeginEdit; CheckButton then picks a
 * representation button, and ChangeViewModel/LoadViewModel load the matching view model and show
 * its view in mainPanel. Single-value view models live in lobViews and comparison ones in
 * diffLobViews; lobData2 being null decides which dictionary is used. Toolbar buttons are bound to
 * named commands whose Update handlers, plus a 500 ms timer calling UpdateControls, keep their
 * enabled, visible and pressed states in step with the current view model. If the control is off
 * screen, loading is deferred until the next paint, resize or window activation.
 */
namespace Devart.SytaTor
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Text;
  using System.Windows.Forms;
  using DevExpress.Utils;
  using DevExpress.XtraBars;
  using DevExpress.XtraEditors;
  using Devart.Shell;
  using Devart.Shell.Common;
  using Devart.Shell.Common.Utils;
  using Devart.Shell.Controls;
  using Devart.SytaTor.Utils;

  /// <summary>Represents a control for viewing and editing binary large objects (LOBs).</summary>
  [ToolWindow(Id = "66042C70-062A-4297-A321-E86F94885B00", ImageId = 911, Feature = "DataEditorModule", Name = "DataViewerCaption", Resource = typeof(DataEditorSR))]
  internal partial class DataViewerControl : ToolWindowControlWithToolbar, ITextSearchProvider
  {
    /// <summary>
    /// Backing value for ReadOnly. It is passed to every view model in Init and again by the
    /// ReadOnly setter, and it also decides whether the open-file dialog is owned by the parent
    /// form.
    /// </summary>
    private bool readOnly;

    /// <summary>
    /// Set by BeginEdit when the control is not on screen. Check clears it and runs CheckButton
    /// once, on the next paint, resize or activation of the hosting tool window.
    /// </summary>
    private bool deferredShow;
    /// <summary>
    /// The primary value being viewed or edited. Apply, clear, paste, open and single-mode save all
    /// act on this value, and most commands are disabled while it is null.
    /// </summary>
    private ILobData lobData1;
    /// <summary>
    /// The second value for comparison. When it is non-null, the diff view models in diffLobViews
    /// are used instead of lobViews, and Save becomes a drop-down with left and right items.
    /// </summary>
    private ILobData lobData2;
    /// <summary>
    /// The view model currently shown, taken from lobViews or diffLobViews. Init sets it to the hex
    /// model, so it is never null after construction; many Update handlers dereference it without
    /// checking.
    /// </summary>
    private LobViewModelBase viewModel;
    private bool focusOnUpdate;
    /// <summary>
    /// The representation button the user last chose through a view command. While it is non-null,
    /// CheckButton presses it instead of guessing a representation from the detected format, and
    /// this choice survives later BeginEdit calls.
    /// </summary>
    private BarButtonItem actionButton;
    /// <summary>
    /// The view last passed to SetActiveView; UpdateCommand and InvokeCommand forward command
    /// handling to it.
    /// </summary>
    private LobViewBase activeView;
    /// <summary>
    /// Backing value for CanCancelUnmodified, which Cancel_Update reads.
    /// </summary>
    private bool canCancelUnmodified;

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
    private BarButtonItem btEHex;
    private BarButtonItem btEText;
    private BarButtonItem btEXml;
    private BarButtonItem btEImage;
    private BarButtonItem btScale;
    private BarButtonItem btERtf;
    private BarButtonItem btEJson;
    private BarButtonItem btEHtml;
    private BarButtonItem btESpatial;
    private BarButtonItem btEPdf;
    private BarButtonItem btCopy;
    private BarButtonItem btPaste;
    private BarButtonItem btCut;
    private BarButtonItem btShowWhiteSpaces;
    private BarButtonItem btWordWrap;
    /// <summary>
    /// Warning label centered over the viewer. ShowWarning controls its visibility, and ForceHex
    /// and several Update handlers read that visibility as a flag to disable save, copy, cut and
    /// view switching.
    /// </summary>
    private LabelControl forceHex;
    /// <summary>
    /// Ticks every 500 ms, as set in InitializeComponent, and calls UpdateControls so toolbar state
    /// keeps up with edits made inside the views.
    /// </summary>
    private System.Windows.Forms.Timer updateTimer;
    /// <summary>
    /// Fill-docked container for the views returned by the view models. Every child must be a
    /// LobViewBase, because SetActiveView and DeactivateView cast all of its controls to that type.
    /// </summary>
    private XtraPanel mainPanel;

    /// <summary>
    /// Single-value view models keyed by representation. Init fills this dictionary; Spatial is
    /// present only when the LobViewerSpatial feature is available.
    /// </summary>
    private readonly Dictionary<LobRepresentation, SingleLobViewModel> lobViews = new Dictionary<LobRepresentation, SingleLobViewModel>();
    /// <summary>
    /// Comparison view models keyed by representation. Init fills this dictionary only when an
    /// ITextCompareService is registered; otherwise it stays empty.
    /// </summary>
    private readonly Dictionary<LobRepresentation, BaseDiffLobViewModel> diffLobViews = new Dictionary<LobRepresentation, BaseDiffLobViewModel>();
    /// <summary>
    /// True while a single-value model is active and false in comparison mode. The save handlers
    /// branch on it to choose between a plain save and left/right saving.
    /// </summary>
    private bool viewsInitialized = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataViewerControl"/> class.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataViewerControl() : this(true)
    {}

    /// <summary>
    /// Initializes a new instance of the <see cref="DataViewerControl"/> class.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataViewerControl(bool readOnly)
    {
      // Parameterless construction delegates here with readOnly true, so a designer-created viewer
      // starts read-only.
      Tracer.WriteInfoLine("DataViewerControl: Create.");
      HelpKeyword = DbHelpKeywords.DataViewToolWindow;

      // Assigned before InitializeComponent and Init because Init copies it into every view model
      // and SubscribeControls reads it to decide whether Apply and Cancel are bound.
      this.readOnly = readOnly;
      // The buttons must exist before LocalizeResources sets captions, and mainPanel must exist
      // before Init and SubscribeControls run ChangeViewModel.
      InitializeComponent();
      
      LocalizeResources();
      // Init has to come before SubscribeControls: SubscribeControls calls ClearCurrentView, which
      // dereferences the viewModel that Init sets to the hex model.
      Init();
      SubscribeControls();

      // A read-only viewer never shows Apply, Cancel or Clear. This applies only at construction;
      // a later ReadOnly change does not touch their visibility here.
      if (readOnly)
      {
        btApply.Visibility = btCancel.Visibility = btClear.Visibility = BarItemVisibility.Never;
      }
      barManager.DockWindowTabFont = VisualStyleConstants.FontUI;
      Font = VisualStyleConstants.FontUI;
      // Null means no representation has been chosen by the user yet, so the first load picks one
      // from the detected format.
      actionButton = null;
      // Subscribes to window activation, so deferred loads run when this tool window comes
      // forward, and to DataViewerSetValueEvent on the UI thread.
      SubscribeEvents(true);
    }

    /// <summary>Occurs when the apply command is executed.</summary>
    public event EventHandler<HandledEventArgs> ApplyPressed;

    /// <summary>Occurs when the cancel command is executed.</summary>
    public event EventHandler<HandledEventArgs> CancelPressed;

    /// <inheritdoc/>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      // The IsDisposed check keeps a second Dispose call from unsubscribing and clearing again.
      if (disposing && !IsDisposed)
      {
        // Unsubscribing first stops window-activation and set-value events from reaching the
        // control while it is being torn down.
        SubscribeEvents(false);
        lobData1 = null;
        // Clears every cached view model in both dictionaries, not only the visible one.
        ClearAllView();

        if(barManager != null)
        {
          barManager.Dispose();
          barManager = null;
        }

        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    /// <inheritdoc/>
    public override string ShortcutContext
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return "LobEditor"; }
    }
    /// <summary>Gets or sets a value indicating whether the data editor allows to change the data.</summary>
    public bool ReadOnly
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return readOnly; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // The setter pushes the flag into every view model, in both single and comparison sets, so
        // switching representation later keeps the same editability. It then refreshes the
        // toolbar.
        readOnly = value;
        foreach (LobViewModelBase lobViewModel in lobViews.Values)
          lobViewModel.ReadOnly = readOnly;
        foreach (LobViewModelBase lobViewModel in diffLobViews.Values)
          lobViewModel.ReadOnly = readOnly;
        UpdateControls();
      }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the component should get focus 
    /// every time the edited data is updated with <see cref="BeginEdit"/> method.
    /// </summary>
    public bool FocusOnUpdate
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return focusOnUpdate; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { focusOnUpdate = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the cancel command
    /// is available when data was loaded and no changes were made.
    /// </summary>
    public bool CanCancelUnmodified
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return canCancelUnmodified; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        canCancelUnmodified = value;
      }
    }

    /// <summary>
    /// Gets if this control contains modified data.
    /// </summary>
    internal bool IsModified
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return lobData1 != null && lobData1.Modified || (viewModel != null && viewModel.Modified); }
    }

    internal bool ContainsInvalidData
    {
      // Only the primary value is checked; lobData2 does not affect this flag.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return lobData1 != null && lobData1.ContainsInvalidData; }
    }

    protected override ICommandTarget ActiveCommandTarget
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // When focus is inside a LOB view, commands go to that view's focused inner control. This
        // can be null if that control is not an ICommandTarget, and only when focus is elsewhere
        // does the base target apply.
        var view = ActiveControl as LobViewBase;
        if (view != null)
          return view.ActiveControl as ICommandTarget;
        return base.ActiveCommandTarget;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ForceHex()
    {
      // The warning label's visibility doubles as the flag that blocks save, copy and cut.
      return forceHex.Visible;
    }

    /// <summary>Loads data in the data editor.</summary>
    /// <param name="lobData1">The first LOB data to load.</param>
    /// <param name="lobData2">The second LOB data to load.</param>
    /// <param name="readOnly">The value indicating if first LOB data should be read-only.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BeginEdit(ILobData lobData1, ILobData lobData2 = null, bool readOnly = true)
    {
      // Both fields are replaced on every call, so passing only lobData1 leaves comparison mode.
      this.lobData1 = lobData1;
      this.lobData2 = lobData2;
      // Assigning the property, not the field, updates all view models and the toolbar at once.
      ReadOnly = readOnly;

      // With FocusOnUpdate set, the Editable flags of the data replace the readOnly argument. For
      // example, readOnly false with lobData1 editable and lobData2 not editable gives ReadOnly
      // false, then true after the OR on the next step.
      if (this.lobData1 != null && focusOnUpdate)
        ReadOnly = !this.lobData1.Editable;

      if (this.lobData2 != null && focusOnUpdate)
        ReadOnly |= !this.lobData2.Editable;
      
      // In comparison mode, Save opens a menu with the left and right save items; in single mode
      // it is a plain button.
      if (this.lobData2 != null)
      {
        btSave.ButtonStyle = BarButtonStyle.DropDown;
        btSave.DropDownControl = saveLobDataMenu;
      }
      else
      {
        btSave.ButtonStyle = BarButtonStyle.Default;
        btSave.DropDownControl = null;
      }

      // Views cannot be laid out reliably off screen, so loading waits for Check; otherwise
      // CheckButton chooses and loads the representation immediately.
      if (!this.IsOnScreen)
      {
        deferredShow = true;
      }
      else
        CheckButton();
    }

    /// <summary>Finishes LOB data editing.</summary>
    /// <param name="apply">The value indicating whether modifications should be applied to the source LOB data.</param>
    /// <returns>The edited LOB data.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ILobData EndEdit(bool apply)
    {
      // ApplyChanges writes pending view edits into lobData1 first. The same lobData1 instance is
      // returned whether or not changes were applied.
      if (apply)
        ApplyChanges();
      return lobData1;
    }

    /// <summary>Clears the edited data.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearData()
    {
      // Requires lobData1 to be non-null. ClearAll_Update and Cut_Update only enable their
      // commands when there is data, which normally guarantees this.
      lobData1.Value = null;
    }

    /// <summary>Applies changes to LOB.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyChanges()
    {
      try
      {
        // Only single-value models are written back; in comparison mode this method does nothing.
        // Invalid or unmodified values are also skipped without error.
        var lobViewModel = viewModel as SingleLobViewModel;
        if (lobViewModel != null && lobViewModel.Modified && lobViewModel.IsLobValueValid)
          lobViewModel.ApplyChanges();
      }
      catch (ArgumentException ex)
      {
        // Argument and format errors from the view model are rethrown as MessageException, keeping
        // the original as the inner exception; other exception types pass through unchanged.
        throw new MessageException(ex.Message, ex);
      }
      catch (FormatException ex)
      {
        throw new MessageException(ex.Message, ex);
      }
    }

    /// <summary>Clears current LOB represenation.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearCurrentView()
    {
      // Clears only the current view model's content; the other cached models keep theirs.
      viewModel.Clear();
    }

    /// <summary>Clears all LOB represenations.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAllView()
    {
      // ForEach runs over the key/value pairs, so each lambda reaches the model through Value.
      lobViews.ForEach(viewModel => viewModel.Value.Clear());
      diffLobViews.ForEach(viewModel => viewModel.Value.Clear());
    }

    /// <summary>
    /// Shows or hides a warning message box.
    /// </summary>
    /// <param name="text">The text of the warning.</param>
    /// <param name="show">A value indicating whether the warning is shown.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowWarning(string text, bool show)
    {
      // Showing the warning disables the text, image and hex buttons. The rich-text button is
      // changed only in single mode, because in comparison mode CheckButton never auto-selects it.
      forceHex.Text = text; 
      forceHex.Visible = show;
      btEText.Enabled = btEImage.Enabled = btEHex.Enabled = !show;
      if(lobData2 == null)
        btERtf.Enabled = !show;
      UpdateControls();

      // Recentering through OnResize picks up the label's new auto-sized width for the new text,
      // and BringToFront keeps it above mainPanel, which comes earlier in the Controls collection.
      if (show)
      {
        OnResize(EventArgs.Empty);
        forceHex.BringToFront();
      }
    }

    /// <summary>
    /// Gets the number of items in the current search target.
    /// </summary>
    public int ItemCount
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        var searchTarget = SearchTarget;
        // Returns 0 when the current view model offers no search target.
        return searchTarget == null ? 0 : searchTarget.ItemCount;
      }
    }

    /// <summary>
    /// Gets the source code editor defined next in the search order.
    /// </summary>
    public ITextSearchProvider NextTarget
    {
      // Always null, so search never moves on from this control to another provider.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return null; }
    }
    /// <summary>
    /// Gets the search target of the current view.
    /// </summary>
    public ITextSearchProvider SearchTarget
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Search is delegated to the current view model when it implements ITextSearchProvider;
        // otherwise there is nothing to search.
        var sequencedControl = viewModel as ITextSearchProvider;
        return sequencedControl == null ? null : sequencedControl.SearchTarget;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private LobViewBase GetActiveView()
    {
      return activeView;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetActiveView(LobViewBase value)
    {
      // Re-runs even for the same view if it was hidden, for example after DeactivateView. When
      // activeView is null and value is not, the first test is already true, so activeView is
      // never dereferenced while null.
      if (activeView != value || !activeView.Visible)
      {
        // Setting Parent adds the view to mainPanel on first use; every other LOB view in the
        // panel is then hidden so only one is visible.
        value.Parent = mainPanel;
        foreach (var control in mainPanel.Controls.Cast<LobViewBase>())
          control.Visible = control == value;
        activeView = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnPaint(PaintEventArgs e)
    {
      // Painting is one of the triggers that completes a deferred BeginEdit.
      Check();
      base.OnPaint(e);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Resize can arrive before InitializeComponent has assigned the label, hence the null check.
      if (forceHex != null)
      {
        // Centers the label. For example, with a 432-pixel-high control and a 20-pixel label, Top
        // = (432 - 20) / 2 = 206.
        forceHex.Top = (Height - forceHex.Height) / 2;
        forceHex.Left = (Width - forceHex.Width) / 2;
      }
      Check();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsLobDataEmpty(ILobData data)
    {
      // Null data and zero-length data are both treated as empty.
      return data == null || data.Size == 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsImageFormat(LobFormat format)
    {
      // Covers exactly the six raster formats that the image view and image paste handle; any
      // other format, including Geometry, returns false.
      switch (format)
      {
        case LobFormat.Ico:
        case LobFormat.Gif:
        case LobFormat.Jpeg:
        case LobFormat.Png:
        case LobFormat.Bmp:
        case LobFormat.Tif:
          return true;
      }
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Check()
    {
      try
      {
        // The flag is cleared before CheckButton runs, so an exception does not cause a retry on
        // every paint. The exception is reported through ServiceManager.HandleException instead of
        // escaping from OnPaint or OnResize.
        if (deferredShow)
        {
          deferredShow = false;
          CheckButton();
        }
      }
      catch (Exception ex)
      {
        ServiceManager.HandleException(this, ex);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CheckViewer()
    {
      // Refreshes the image-scale, whitespace and word-wrap buttons for the model that was just
      // loaded.
      UpdateWorkingMode();
      UpdateShowWhiteSpacesButton();
      UpdateWordWrapButton();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeactivateView()
    {
      // Hides every view when there is nothing to show, leaving the panel empty.
      foreach (var control in mainPanel.Controls.Cast<LobViewBase>())
        control.Visible = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CheckButton()
    {
      if (lobData1 == null)
        DeactivateView();
      else
      {
        // A representation the user chose explicitly takes priority over detection. The image case
        // also shows the Scale button and pushes its state into the model.
        if (actionButton != null)
        {
          actionButton.Down = true;
          if (actionButton == btEImage)
            UpdateWorkingMode();
        }
        else
        {
          // Detection order matters: Geometry wins even when empty, then any empty value opens as
          // text, then images, text, XML, rich text (single mode only) and PDF; everything else
          // falls back to hex. HTML and JSON are never chosen automatically.
          if (lobData1.DetectedFormat == LobFormat.Geometry)
            btESpatial.Down = true;
          else
          if (lobData1.Size == 0)
            btEText.Down = true;
          else
          if (IsImageFormat(lobData1.DetectedFormat))
          {
            btEImage.Down = true;
            UpdateWorkingMode();
          }
          else
          if (lobData1.DetectedFormat == LobFormat.Text)
            btEText.Down = true;
          else
          if (lobData1.DetectedFormat == LobFormat.Xml)
            btEXml.Down = true;
          else
          if (lobData1.DetectedFormat == LobFormat.RichText && lobData2 == null)
            btERtf.Down = true;
          else
          if (lobData1.DetectedFormat == LobFormat.Pdf)
            btEPdf.Down = true;
          else
            btEHex.Down = true;
        }

        // Loads whichever representation button is now pressed, whether it was pressed above or
        // earlier by the user.
        ChangeViewModel();

      }
    }

    /// <summary>
    /// Loads the view model of the given LOB representation.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadViewModel(LobRepresentation viewMode)
    {
      // With no data, no model is loaded and the panel is left empty.
      if (lobData1 == null)
      {
        DeactivateView();
        return;
      }
      // Chooses single or comparison mode from lobData2. The representation must be a key of the
      // chosen dictionary, because the indexer throws otherwise; ChangeBinaryButtons disables the
      // buttons for missing keys.
      viewsInitialized = lobData2 == null;
      if (viewsInitialized)
      {
        lobViews[viewMode].LoadData(lobData1);
        viewModel = lobViews[viewMode];
        viewsInitialized = true;
      }
      else
      {
        diffLobViews[viewMode].LoadData(lobData1, lobData2);
        viewModel = diffLobViews[viewMode];
        viewsInitialized = false;
      }
      // The view is docked to fill mainPanel before being made the only visible child.
      var view = viewModel.GetView();
      view.Dock = DockStyle.Fill;
      SetActiveView(view);
      // Focus moves into the view only when FocusOnUpdate is set, so routine reloads do not steal
      // focus.
      if(focusOnUpdate)
        view.Focus();
      CheckViewer();
    }

    /// <summary>
    /// Loads the view model that matches the pressed view button.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ChangeViewModel()
    {
      // Layout is suspended while views are swapped and resumed in finally, so it is resumed even
      // when loading throws.
      SuspendLayout();
      bool outOfMemoryException = false;
      try
      {
        // The first pressed button in this chain wins. Since the check buttons share a group,
        // normally only one is pressed, and with none of the listed ones pressed the image view is
        // used.
        if (btEHex.Down)
          LoadViewModel(LobRepresentation.Hex);
        else if (btEText.Down)
          LoadViewModel(LobRepresentation.Text);
        else if (btEXml.Down)
          LoadViewModel(LobRepresentation.Xml);
        else if (btEHtml.Down)
          LoadViewModel(LobRepresentation.Html);
        else if (btERtf.Down)
          LoadViewModel(LobRepresentation.RichText);
        else if (btEJson.Down)
          LoadViewModel(LobRepresentation.JSON);
        else if (btESpatial.Down)
          LoadViewModel(LobRepresentation.Spatial);
        else if (btEPdf.Down)
          LoadViewModel(LobRepresentation.PdfView);
        else
          LoadViewModel(LobRepresentation.Image);
      }
      catch (InsufficientMemoryException)
      {
        // Both out-of-memory exception types are caught so a value too large for a view shows a
        // warning instead of failing. Any other exception still propagates after layout resumes.
        outOfMemoryException = true;
      }
      catch (OutOfMemoryException)
      {
        outOfMemoryException = true;
      }
      finally
      {
        ResumeLayout();
      }
      if (outOfMemoryException)
      {
        // Clears the partly loaded model, shows the out-of-memory warning, which also disables the
        // main view buttons, and forces a collection to release what the failed load allocated.
        viewModel.Clear();
        ShowWarning(DbErrorsRes.OutOfMemoryMessage, true);
        GC.Collect();
      }
      else if (lobData1 != null)
        ShowWarning(string.Empty, false);
    }

    /// <summary>
    /// Initialize the related view model for each LOB representation and adds it to the dictionary.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Init()
    {
      // Every representation except Spatial is always registered for single values, so
      // CheckButton's automatic choices other than Spatial always find a model here.
      lobViews.Add(LobRepresentation.Hex, new HexLobViewModel());
      lobViews.Add(LobRepresentation.Text, new TextLobViewModel(TextEditorType.Hybrid));
      lobViews.Add(LobRepresentation.Xml, new XmlLobViewModel());
      lobViews.Add(LobRepresentation.Html, new HtmlLobViewModel());
      lobViews.Add(LobRepresentation.RichText, new RtfLobViewModel());
      lobViews.Add(LobRepresentation.JSON, new JsonLobViewModel());
      if (ServiceManager.Features.IsAvailable("LobViewerSpatial"))
        lobViews.Add(LobRepresentation.Spatial, new SpatialLobViewModel());
      lobViews.Add(LobRepresentation.PdfView, new PdfLobViewModel());
      lobViews.Add(LobRepresentation.Image, new ImageLobViewModel());
      // The hex model is the initial current model, matching btEHex being pressed by default in
      // InitializeComponent.
      viewModel = lobViews[LobRepresentation.Hex];
      viewsInitialized = true;

      // Comparison models exist only when a text-compare service is registered. Without one,
      // diffLobViews stays empty, and all view commands are disabled whenever lobData2 is set.
      if (ServiceManager.IsServiceRegistered<ITextCompareService>())
      {
        diffLobViews.Add(LobRepresentation.Text, new DiffTextLobViewModel());
        diffLobViews.Add(LobRepresentation.Hex, new DiffHexLobViewModel());
        diffLobViews.Add(LobRepresentation.Xml, new DiffLobViewModel<XmlLobViewModel>());
        diffLobViews.Add(LobRepresentation.Html, new DiffLobViewModel<HtmlLobViewModel>());
        diffLobViews.Add(LobRepresentation.RichText, new DiffLobViewModel<RtfLobViewModel>());
        diffLobViews.Add(LobRepresentation.JSON, new DiffLobViewModel<JsonLobViewModel>());
        if (ServiceManager.Features.IsAvailable("LobViewerSpatial"))
          diffLobViews.Add(LobRepresentation.Spatial, new DiffLobViewModel<SpatialLobViewModel>());
        diffLobViews.Add(LobRepresentation.PdfView, new DiffLobViewModel<PdfLobViewModel>());
        diffLobViews.Add(LobRepresentation.Image, new DiffLobViewModel<ImageLobViewModel>());
      }

      // New models take the editability passed to the constructor.
      lobViews.Values.ForEach(v => v.ReadOnly = readOnly);
      diffLobViews.Values.ForEach(v => v.ReadOnly = readOnly);
    }

    /// <summary>
    /// Finishes this control initialization.
    /// Binds the appropriate buttons to commands
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SubscribeControls()
    {
      // The background color is set inside a suspended layout so the change causes a single layout
      // pass.
      SuspendLayout();
      BackColor = SystemColors.ControlDark;
      ResumeLayout();

      //The viewer should be initialized without any content
      ClearCurrentView();
      // With lobData1 still null at this point, this only hides the views and leaves the warning
      // untouched.
      ChangeViewModel();

      //Initialize menu items and switch buttons
      base.BindButton(btLoad, "Open", "LobEditor", true, true);
      // Each BindButton links a toolbar item to a named command in the given context; the matching
      // handler pair is registered below.
      base.BindButton(btSave, "Save", "LobEditor", true, true);
      base.BindButton(btClear, "ClearAll", "LobEditor", true, true);

      // Apply and Cancel buttons are bound only for an editable viewer, although their command
      // handlers are registered either way.
      if (!ReadOnly)
      {
        base.BindButton(btApply, "ApplyChanges", "DataEditor", true, true);
        base.BindButton(btCancel, "CancelChanges", "DataEditor", true, true);
      }
      base.BindButton(btCopy, "Copy", "LobEditor", true, true);
      base.BindButton(btPaste, "Paste", "LobEditor", true, true);
      base.BindButton(btCut, "Cut", "LobEditor", true, true);
      base.BindButton(btEHex, "HexView", "LobEditor", true, true);
      base.BindButton(btEText, "TextView", "LobEditor", true, true);
      base.BindButton(btEXml, "XmlView", "LobEditor", true, true);
      base.BindButton(btEHtml, "HtmlView", "LobEditor", true, true);
      base.BindButton(btEImage, "ImageView", "LobEditor", true, true);
      base.BindButton(btScale, "Scale", "LobEditor", true, true);
      base.BindButton(btERtf, "RichTextView", "LobEditor", true, true);
      base.BindButton(btEJson, "JsonView", "LobEditor", true, true);
      if (ServiceManager.Features.IsAvailable("LobViewerSpatial"))
        base.BindButton(btESpatial, "SpatialView", "LobEditor", true, true);
      base.BindButton(btShowWhiteSpaces, "ShowWhiteSpaces", "LobEditor", true, true);
      base.BindButton(btWordWrap, "WordWrap", "LobEditor", true, true);
      base.BindButton(btEPdf, "PdfView", "LobEditor", true, true);
      RegisterCommandHandlers("Open", "LobEditor", OpenData_Execute, OpenData_Update);
      RegisterCommandHandlers("Save", "LobEditor", SaveData_Execute, SaveData_Update);
      RegisterCommandHandlers("ClearAll", "LobEditor", ClearAll_Execute, ClearAll_Update);
      RegisterCommandHandlers("ApplyChanges", "DataEditor", Apply_Execute, Apply_Update);
      RegisterCommandHandlers("CancelChanges", "DataEditor", Cancel_Execute, Cancel_Update);
      // All view-switch commands share one execute handler, which maps the command name to its
      // button, and one update handler, which enables the command only when the current mode has a
      // model for it.
      RegisterCommandHandlers("TextView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      RegisterCommandHandlers("XmlView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      RegisterCommandHandlers("HtmlView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      RegisterCommandHandlers("RichTextView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      RegisterCommandHandlers("JsonView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      RegisterCommandHandlers("HexView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      if (ServiceManager.Features.IsAvailable("LobViewerSpatial"))
        RegisterCommandHandlers("SpatialView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      RegisterCommandHandlers("ImageView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
      RegisterCommandHandlers("Scale", "LobEditor", ScaleImage_Execute, ScaleImage_Update);
      RegisterCommandHandlers("Copy", "LobEditor", Copy_Execute, Copy_Update);
      RegisterCommandHandlers("Paste", "LobEditor", Paste_Execute, Paste_Update);
      RegisterCommandHandlers("Cut", "LobEditor", Cut_Execute, Cut_Update);
      RegisterCommandHandlers("ShowWhiteSpaces", "LobEditor", ShowWhiteSpaces_Execute, ShowWhiteSpaces_Update);
      RegisterCommandHandlers("WordWrap", "LobEditor", WordWrap_Execute, WordWrap_Update);
      RegisterCommandHandlers("PdfView", "LobEditor", ClickBinaryCommand, ChangeBinaryButtons);
    }

    /// <summary>
    /// Assigns the icon to each button on the toolbar.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LocalizeImages()
    {
      // Without an image repository service, the toolbar keeps no images and the method returns
      // without changes.
      var imageService = ServiceManager.GetService<IImageRepository>();
      if (imageService == null)
        return;
      barManager.Images = imageService.ImageList;
      btLoad.ImageIndex = ServiceManager.Images.GetImageIndex(0);
      btSave.ImageIndex = ServiceManager.Images.GetImageIndex(1);
      btClear.ImageIndex = ServiceManager.Images.GetImageIndex(8);
      btEHex.ImageIndex = ServiceManager.Images.GetImageIndex(2206);
      btEText.ImageIndex = ServiceManager.Images.GetImageIndex(2205);
      btEXml.ImageIndex = ServiceManager.Images.GetImageIndex(2215);
      btERtf.ImageIndex = ServiceManager.Images.GetImageIndex(2210);
      btEImage.ImageIndex = ServiceManager.Images.GetImageIndex(2207);
      btScale.ImageIndex = ServiceManager.Images.GetImageIndex(2217);
      btCopy.ImageIndex = ServiceManager.Images.GetImageIndex(59);
      btPaste.ImageIndex = ServiceManager.Images.GetImageIndex(60);
      btCut.ImageIndex = ServiceManager.Images.GetImageIndex(61);
      btShowWhiteSpaces.ImageIndex = ServiceManager.Images.GetImageIndex(213);
      btWordWrap.ImageIndex = ServiceManager.Images.GetImageIndex(212);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InitItemState(BarButtonItem item, string commandName, string commandContext)
    {
      // Does nothing when the command is not found. Otherwise the item takes the command's text
      // and tooltip, and Tag holds the command, which ToolTipController_BeforeShow reads back to
      // look up shortcuts.
      var command = ServiceManager.Commands.FindCommand(commandName, commandContext);
      if (command == null)
        return;
      item.Caption = command.Text;
      item.Tag = command;
      item.Hint = command.ToolTip;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenData()
    {
      var fileDialog = new FileDialogWithEncoding();
      fileDialog.FileDialogType = FileDialogType.OpenFileDialog;
      // Five filters are joined in a fixed order; the FilterIndex values below are 1-based
      // positions in this list, so reordering the filters requires changing them too.
      fileDialog.Filter = GlossaryRes.ImageFileFilter + "|" + GlossaryRes.PlainTextFileFilter + "|" + GlossaryRes.XmlFileFilter + "|" + GlossaryRes.RichTextFileFilter + "|" + GlossaryRes.AnyFileFilter;

      if (viewModel.ViewMode == LobRepresentation.Image)
        fileDialog.FilterIndex = 1;
      else
      if (viewModel.ViewMode == LobRepresentation.Text)
        fileDialog.FilterIndex = 2;
      else
      if (viewModel.ViewMode == LobRepresentation.Xml)
        fileDialog.FilterIndex = 3;
      else
      if (viewModel.ViewMode == LobRepresentation.RichText)
        fileDialog.FilterIndex = 4;
      else
        fileDialog.FilterIndex = 5;
      fileDialog.CheckFileExists = true;
      fileDialog.RestoreDirectory = true;
      // An editable viewer owns the dialog through its parent form; read-only viewers, or viewers
      // without a parent form, use the main window.
      IWin32Window owner = null;
      if (!readOnly)
        owner = this.ParentForm;
      if (owner == null)
        owner = ServiceManager.MainWindow;
      if (fileDialog.ShowDialog(owner) == DialogResult.OK)
      {
        // Unknown format lets the data detect its own format after loading, and CheckButton then
        // chooses a view for it, unless the user has already picked one through actionButton.
        lobData1.Load(fileDialog.FileName, fileDialog.Encoding, LobFormat.Unknown);
        CheckButton();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SaveData(ILobData data, string title)
    {
      var fileDialog = new FileDialogWithEncoding();
      fileDialog.FileDialogType = FileDialogType.SaveFileDialog;
      if (!string.IsNullOrEmpty(title))
        fileDialog.Title = title;
      int filterIndex;
      // The format shown in the current view takes priority; without a view model, the data's
      // detected format is used, or text when there is no data either.
      LobFormat format = viewModel != null ? viewModel.CurrentFormat : (data != null ? data.DetectedFormat : LobFormat.Text);
      fileDialog.Filter = GetFilterIndexByFormat(format, out filterIndex);
      fileDialog.FilterIndex = filterIndex;
      // Encoding can only be chosen for text and XML, the only formats saved with the dialog's
      // encoding below.
      fileDialog.AllowChangeEncoding = data != null && (format == LobFormat.Text || format == LobFormat.Xml);
      fileDialog.AddExtension = true;
      fileDialog.CheckFileExists = false;
      fileDialog.CheckPathExists = true;
      fileDialog.OverwritePrompt = true;
      fileDialog.RestoreDirectory = true;
      if (fileDialog.ShowDialog(this, true) == DialogResult.OK)
      {
        // With no data, an empty file is written: the StreamWriter opens the file with append set
        // to false, truncating it, and closes it at once. Errors are shown to the user.
        if (data == null)
        {
          StreamWriter writer = null;
          try
          {
            writer = new StreamWriter(fileDialog.FileName, false);
          }
          catch (Exception ex)
          {
            ServiceManager.Messages.ShowError(this, ex);
          }
          finally
          {
            if (writer != null)
              writer.Close();
          }
          return;
        }
        string fileExtension = Path.GetExtension(fileDialog.FileName);
        try
        {
          // The extension the user typed decides the save format. Image extensions keep the
          // current format, .txt and .xml are saved as text with the chosen encoding, .rtf as rich
          // text, and anything else, including .jpg, as raw binary.
          switch (fileExtension.ToLowerInvariant())
          {
            case ".bmp":
            case ".png":
            case ".tif":
            case ".ico":
            case ".gif":
            case ".jpeg":
            case ".tiff":
              data.Save(fileDialog.FileName, Encoding.Default, format);
              break;
            case ".txt":
            case ".xml":
              data.Save(fileDialog.FileName, fileDialog.Encoding ?? Encoding.Default, LobFormat.Text);
              break;
            case ".rtf":
              data.Save(fileDialog.FileName, Encoding.Default, LobFormat.RichText);
              break;
            default:
              data.Save(fileDialog.FileName, Encoding.Default, LobFormat.Binary);
              break;
          }
        }
        catch (Exception ex)
        {
          ServiceManager.Messages.ShowError(this, ex); 
        }
      }

    }

    /// <summary>
    /// Generates the filter depending on the LOB format used for the dialogs.
    /// </summary>
    /// <param name="format">The LOB format.</param>
    /// <param name="filterIndex">The out parameter for applying the filter index depending on the dialog type.</param>
    /// <returns>The correct filter for each dialog type depending on the LOB format.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetFilterIndexByFormat(LobFormat format, out int filterIndex)
    {
      StringBuilder filter = new StringBuilder();
      filter.Append(GlossaryRes.BinaryFileFilter);
      // Index 2 selects the format-specific filter added after the binary one. For example, Png
      // gives "<binary filter>|PNG (*.png)|*.png" with index 2, while an unlisted format such as
      // Pdf keeps only the binary filter and index 1.
      filterIndex = 2;
      switch (format)
      {
        case LobFormat.Gif:
          filter.Append("|GIF (*.gif)|*.gif");
          break;
        case LobFormat.Ico:
          filter.Append("|ICO (*.ico)|*.ico");
          break;
        case LobFormat.Jpeg:
          filter.Append("|JPEG (*.jpeg)|*.jpeg");
          break;
        case LobFormat.Png:
          filter.Append("|PNG (*.png)|*.png");
          break;
        case LobFormat.Bmp:
          filter.Append("|" + GlossaryRes.BitmapFileFilter);
          break;
        case LobFormat.Tif:
          filter.Append("|TIF (*.tif)|*.tif");
          break;
        case LobFormat.RichText:
          filter.Append("|" + GlossaryRes.RichTextFileFilter);
          break;
        case LobFormat.Text:
          filter.Append("|" + GlossaryRes.TextFileFilter);
          break;
        case LobFormat.Xml:
          filter.Append("|" + GlossaryRes.XmlFileFilter);
          break;
        default:
          filterIndex = 1;
          break;
      }
      return filter.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PasteData()
    {
      if (lobData1 == null)
        return;

      bool changed = false;
      try
      {
        // The data editor's own clipboard format wins, but only when it holds exactly one cell.
        // Raw byte arrays and strings are assigned directly, and other values go through
        // Lob.SilentSetValue, whose result says whether the value was taken.
        if (Clipboard.ContainsData(CommonConstants.DataEditorClipboardFormat))
        {
          var cells = (IList<CellData>)Clipboard.GetData(CommonConstants.DataEditorClipboardFormat);
          if (cells.Count == 1)
          {
            if (cells[0].Data is byte[] || cells[0].Data is string)
            {
              lobData1.Value = cells[0].Data;
              changed = true;
            }
            else
              changed = ((Lob)lobData1).SilentSetValue(cells[0].Data);
          }
        }
        // If the internal format was absent or not accepted, the standard formats are tried in
        // order: CSV, RTF, Unicode text, plain or OEM text, then images.
        if (!changed)
        {
          if (Clipboard.ContainsData(DataFormats.CommaSeparatedValue))
          {
            lobData1.Value = Clipboard.GetText(TextDataFormat.CommaSeparatedValue);
            changed = true;
          }
          else if (Clipboard.ContainsData(DataFormats.Rtf))
          {
            lobData1.Value = Clipboard.GetText(TextDataFormat.Rtf);
            changed = true;
          }
          else if (Clipboard.ContainsData(DataFormats.UnicodeText))
          {
            lobData1.Value = Clipboard.GetText(TextDataFormat.UnicodeText);
            changed = true;
          }
          else if (Clipboard.ContainsData(DataFormats.Text) || Clipboard.ContainsData(DataFormats.OemText))
          {
            lobData1.Value = Clipboard.GetText(TextDataFormat.Text);
            changed = true;
          }
          else if (Clipboard.ContainsData(DataFormats.Bitmap) || Clipboard.ContainsData(DataFormats.Dib) || Clipboard.ContainsData(DataFormats.Tiff))
          {
            Image image = Clipboard.GetImage();
            if(image == null)
              return;
            // Capacity is only a size hint of one byte per pixel. The image is re-encoded as PNG
            // unless the current value is already an image, in which case its own raw format and
            // detected LOB format are kept.
            MemoryStream memoryStream = new MemoryStream(image.Width*image.Height);
            ImageFormat imageFormat = ImageFormat.Png;
            LobFormat lobFormat = LobFormat.Png;
            if (lobData1.Size != 0 && IsImageFormat(lobData1.DetectedFormat))
            {
              var lobImage = lobData1.GetFormattedValue(LobFormat.Bmp) as Image;
              if (lobImage != null)
              {
                imageFormat = lobImage.RawFormat;
                lobFormat = lobData1.DetectedFormat;
              }
            }
            image.Save(memoryStream, imageFormat);
            lobData1.Load(memoryStream, lobFormat);
            changed = true;
          }
        }
      }
      catch
      {}
      // Refreshing through CheckButton re-detects the representation, unless the user has fixed
      // one, and reloads the view with the new value.
      if (changed)
        CheckButton();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CopyData()
    {
      // Pending edits are written into lobData1 first so the clipboard receives what the user
      // currently sees.
      ApplyChanges();
      viewModel.CopyToClipboard();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SubscribeEvents(bool subscribe)
    {
      if (subscribe)
      {
        ServiceManager.Windows.WindowActivated += OnWindowActivated;
        ServiceManager.Events.GetEvent<DataViewerSetValueEvent>().Subscribe(SetValue, ThreadOption.UIThread);
      }
      else
      {
        // Services are looked up with TryGetService on unsubscribe because they may already be
        // gone when the control is disposed.
        var windows = ServiceManager.TryGetService<IWindowService>();
        if (windows != null)
          windows.WindowActivated -= OnWindowActivated;

        var events = ServiceManager.TryGetService<IEventsService>();
        if (events != null)
          events.GetEvent<DataViewerSetValueEvent>().Unsubscribe(SetValue);
      }
    }

    /// <inheritdoc/>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override CommandStatus UpdateCommand(ICommand command, object instance)
    {
      // The base result is kept if it is Unsupported; otherwise the active LOB view gets the final
      // say over the status.
      var status = base.UpdateCommand(command, instance);
      if (status != CommandStatus.Unsupported && GetActiveView() != null)
        status = GetActiveView().UpdateCommand(command, instance);
      return status;
    }

    /// <inheritdoc/>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override CommandStatus InvokeCommand(ICommand command, object instance)
    {
      // Same forwarding as UpdateCommand: the active view handles commands that the base does not
      // reject as unsupported.
      var status = base.InvokeCommand(command, instance);
      if (status != CommandStatus.Unsupported && GetActiveView() != null)
        status = GetActiveView().InvokeCommand(command, instance);
      return status;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnWindowActivated(IWindow obj)
    {
      // Only activation of the tool window hosting this control runs the deferred load.
      MiscUtils.DoIfImplements<IToolWindow>(obj, tw =>
      {
        if (tw.HostedControl == this)
          Check();
      }, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateTimer_Tick(object sender, EventArgs e)
    {
      // Periodic refresh that keeps toolbar states current regardless of which event changed them.
      UpdateControls();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ToolTipController_BeforeShow(object sender, ToolTipControllerShowEventArgs e)
    {
      BarItem item = null;
      // The toolbar item is found by matching its hint against the tooltip text. If two items
      // shared a hint, the first in toolbar order would be used.
      foreach (LinkPersistInfo linkInfo in toolBar.LinksPersistInfo)
      {
        if (linkInfo.Item.Hint == e.ToolTip)
        {
          item = linkInfo.Item;
          break;
        }
      }
      if (item == null)
        return;
      var command = item.Tag as ICommand;
      if (command == null)
        return;
      var shortcutManager = ServiceManager.TryGetService<IShortcutManager>();
      if (shortcutManager == null)
        return;
      var context = shortcutManager.Contexts["LobEditor"];
      if (context == null)
        return;
      // When the command has a shortcut in the LobEditor context, the tooltip becomes "tooltip
      // (shortcut)"; otherwise it is left unchanged.
      var shortcut = SytaTorUtils.GetShortcut(context.Name, command);
      if (!string.IsNullOrEmpty(shortcut))
        e.ToolTip = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", command.ToolTip, shortcut);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenData_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      OpenData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenData_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // Loading a file replaces the value, so it is offered only when the viewer is editable.
      command.Enabled = !ReadOnly;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SaveData_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // In single mode, Save needs a non-null, non-empty value and no warning showing; the second
      // ForceHex test is redundant with the first branch.
      if (viewsInitialized)
      {
        if (ForceHex())
          btSave.Enabled = false;
        else
          btSave.Enabled = !viewModel.IsNull && !viewModel.IsEmpty && !ForceHex();
        if (command != null)
          command.Enabled = btSave.Enabled;
      }
      else
      {
        // In comparison mode, the drop-down button itself stays enabled so its menu can open,
        // while each side's item depends on that side having data. The command is enabled when
        // either side can be saved.
        btSave.Enabled = true;
        btSaveLeft.Enabled = !IsLobDataEmpty(lobData1) && !ForceHex();
        btSaveRight.Enabled = !IsLobDataEmpty(lobData2) && !ForceHex();
        if (command != null)
          command.Enabled = btSaveLeft.Enabled || btSaveRight.Enabled;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SaveData_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      SaveButton_ItemClick(null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SaveButton_ItemClick(object sender, ItemClickEventArgs e)
    {
      // In single mode, an editable viewer applies pending edits before saving, so the file
      // matches what is shown.
      if (viewsInitialized)
      {
        if (!readOnly)
          ApplyChanges();
        SaveData(lobData1, string.Empty);
        return;
      }
      // A null sender means the Save command was invoked rather than a menu item clicked;
      // short-circuiting also avoids reading e, which is null then. Both sides may be saved, one
      // dialog after the other.
      if (sender == null || e.Item == btSave)
      {
        if (btSaveLeft.Enabled)
          SaveData(lobData1, DataEditorSR.SaveLeftDataDilaogTitle);
        if (btSaveRight.Enabled)
          SaveData(lobData2, DataEditorSR.SaveRightDataDilaogTitle);
      }
      else if (e.Item == btSaveLeft)
        SaveData(lobData1, DataEditorSR.SaveLeftDataDilaogTitle);
      else if (e.Item == btSaveRight)
        SaveData(lobData2, DataEditorSR.SaveRightDataDilaogTitle);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Apply_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // Apply is enabled only when either the data or the current view model reports a
      // modification.
      command.Enabled = IsModified;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Cancel_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // Cancel can be enabled even without changes when CanCancelUnmodified is set.
      command.Enabled = IsModified || CanCancelUnmodified;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Apply_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      // Only raises the event; applying the changes is left to the subscribers.
      ApplyPressed?.Invoke(this, new HandledEventArgs());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Cancel_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      var args = new HandledEventArgs();
      CancelPressed?.Invoke(this, args);
      // A subscriber can set Handled to replace the default cancel behavior entirely.
      if (args.Handled)
        return;
      // Pending edits are discarded, and the current LOB of the active data view control is
      // reloaded as editable with no second value, which leaves comparison mode.
      EndEdit(false);
      BeginEdit(ServiceManager.GetService<IDataViewService>().ActiveLobDataControl.CurrentLobData, null, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ClearAll_Update(ICommand command, ref CommandStatus status, object instance)
    {
      if (ReadOnly)
      {
        // Clear is hidden as well as disabled for a read-only viewer.
        command.Enabled = command.Visible = false;
        return;
      }
      // While edits are pending, Clear is offered only when the edited value is not null.
      if (viewModel.Modified)
      {
        command.Enabled = command.Visible = !viewModel.IsNull;
        return;
      }
      // Without pending edits, Clear requires non-empty data whose value is not the DBNull
      // instance.
      command.Enabled = command.Visible = !IsLobDataEmpty(lobData1) && lobData1.Value != DBNull.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ClearAll_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      // Sets lobData1 to null and refreshes the toolbar; the view is not reloaded here.
      ClearData();
      UpdateControls();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ClickBinaryCommand(ICommand command, ref CommandStatus status, object instance)
    {
      // A name that matches none of these leaves actionButton unchanged, so the previously chosen
      // representation is pressed again.
      if (command.Name == "TextView")
        actionButton = btEText;
      else if (command.Name == "XmlView")
        actionButton = btEXml;
      else if (command.Name == "HtmlView")
        actionButton = btEHtml;
      else if (command.Name == "RichTextView")
        actionButton = btERtf;
      else if (command.Name == "ImageView")
        actionButton = btEImage;
      else if (command.Name == "HexView")
        actionButton = btEHex;
      else if (command.Name == "JsonView")
        actionButton = btEJson;
      else if (command.Name == "SpatialView")
        actionButton = btESpatial;
      else if (command.Name == "PdfView")
        actionButton = btEPdf;
      // Pressing the button releases the others in its check group. Edits are applied before the
      // switch so they are not lost when the new model loads lobData1.
      actionButton.Down = true;
      ApplyChanges();
      ChangeViewModel();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ChangeBinaryButtons(ICommand command, ref CommandStatus status, object instance)
    {
      // Buttons are enabled by whether the current mode (single or comparison) has a model for
      // that representation.
      var representations = lobData2 == null
        ? new List<LobRepresentation>(lobViews.Keys)
        : new List<LobRepresentation>(diffLobViews.Keys);
      // With the warning visible or no data loaded, every representation command is disabled.
      if (forceHex.Visible || lobData1 == null)
      {
        command.Enabled = false;
        return;
      }
      switch (command.Name)
      {
        case "TextView":
          command.Enabled = representations.Contains(LobRepresentation.Text);
          break;
        case "XmlView":
          command.Enabled = representations.Contains(LobRepresentation.Xml);
          break;
        case "HtmlView":
          command.Enabled = representations.Contains(LobRepresentation.Html);
          break;
        case "JsonView":
          command.Enabled = representations.Contains(LobRepresentation.JSON);
          break;
        case "RichTextView":
          command.Enabled = representations.Contains(LobRepresentation.RichText);
          break;
        case "SpatialView":
          // Spatial also requires the feature flag, matching Init, which only registers the
          // spatial model and command when the feature is available.
          command.Enabled = representations.Contains(LobRepresentation.Spatial) && ServiceManager.Features.IsAvailable("LobViewerSpatial");
          break;
        case "ImageView":
          command.Enabled = representations.Contains(LobRepresentation.Image);
          break;
        case "HexView":
          command.Enabled = representations.Contains(LobRepresentation.Hex);
          break;
        case "PdfView":
          command.Enabled = representations.Contains(LobRepresentation.PdfView);
          break;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ScaleImage_Update(ICommand command, ref CommandStatus status, object instance)
    {
      var scalableImage = viewModel as IScalableImage;
      // The Scale command shows as checked only when the current model supports scaling and has it
      // switched on.
      command.Checked = scalableImage != null && scalableImage.ScaleImage;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateWorkingMode()
    {
      // Scale is visible only in image mode, and its pressed state is pushed into the model so a
      // freshly loaded image model follows the toolbar.
      btScale.Visibility = btEImage.Down ? BarItemVisibility.Always : BarItemVisibility.Never;
      var scalableImage = viewModel as IScalableImage;
      if (btScale.Visibility == BarItemVisibility.Always && scalableImage != null)
        scalableImage.ScaleImage = btScale.Down;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ScaleImage_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      var scalableImage = viewModel as IScalableImage;
      if (scalableImage != null)
      {
        // Toggles scaling in the model and mirrors the new state on the button; models without
        // scaling support ignore the command.
        scalableImage.ScaleImage = !scalableImage.ScaleImage;
        btScale.Down = scalableImage.ScaleImage;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Copy_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // Copy needs a non-null, non-empty value with no warning showing. In comparison mode it also
      // needs a nonzero ActiveEditorType on the diff model.
      btCopy.Enabled = !viewModel.IsNull && !viewModel.IsEmpty && !ForceHex();
      if (btCopy.Enabled)
      {
        var diffViewModel = viewModel as BaseDiffLobViewModel;
        if (diffViewModel != null)
          btCopy.Enabled = diffViewModel.ActiveEditorType != 0;
      }
      if (command != null)
        command.Enabled = btCopy.Enabled;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Copy_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      CopyData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Paste_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // The listed formats should stay in step with those that PasteData reads, so Paste is
      // enabled only when something it can handle is on the clipboard.
      bool canPaste = !ReadOnly && MiscUtils.CanPasteDataFromClipboard(new string[]
      {
        CommonConstants.DataEditorClipboardFormat,
        DataFormats.CommaSeparatedValue,
        DataFormats.Rtf,
        DataFormats.UnicodeText,
        DataFormats.Text,
        DataFormats.OemText,
        DataFormats.Bitmap,
        DataFormats.Dib,
        DataFormats.Tiff
      });
      btPaste.Enabled = canPaste;
      if (command != null)
        command.Enabled = canPaste;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Paste_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      PasteData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Cut_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // Cut needs an editable viewer and a non-empty, non-null value with no warning showing,
      // since it both copies and clears.
      btCut.Enabled = !ReadOnly && !viewModel.IsEmpty && !viewModel.IsNull && !ForceHex();
      if (command != null)
        command.Enabled = btCut.Enabled;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Cut_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      // Copies, including applying pending edits, then sets the value to null and refreshes the
      // toolbar.
      CopyData();
      ClearData();
      UpdateControls();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowWhiteSpaces_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // Enabled only in text mode with a model that supports whitespace display.
      command.Enabled = btEText.Down && viewModel is ITextEditorViewWhiteSpaces;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateShowWhiteSpacesButton()
    {
      var whiteSpaces = viewModel as ITextEditorViewWhiteSpaces;
      // The button is hidden unless enabled, and when shown its pressed state comes from the
      // model.
      btShowWhiteSpaces.Enabled = btEText.Down && whiteSpaces != null;
      btShowWhiteSpaces.Visibility = btShowWhiteSpaces.Enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
      if (btShowWhiteSpaces.Enabled)
        btShowWhiteSpaces.Down = whiteSpaces.ViewWhiteSpaces;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowWhiteSpaces_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      var whiteSpaces = viewModel as ITextEditorViewWhiteSpaces;
      // Relies on the Update handler having enabled the command only for models implementing the
      // whitespace interface; otherwise this dereference fails.
      whiteSpaces.ViewWhiteSpaces = !whiteSpaces.ViewWhiteSpaces;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WordWrap_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // The command is enabled from the same conditions as the whitespace command: text mode and a
      // model implementing ITextEditorViewWhiteSpaces.
      command.Enabled = btEText.Down && viewModel is ITextEditorViewWhiteSpaces;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateWordWrapButton()
    {
      var wordWrap = viewModel as ITextEditorWordWarp;
      // Shown only in text mode with a model implementing ITextEditorWordWarp, and pressed to
      // match the model's current word-wrap setting.
      btWordWrap.Enabled = btEText.Down && wordWrap != null;
      btWordWrap.Visibility = btWordWrap.Enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
      if (btWordWrap.Enabled)
        btWordWrap.Down = wordWrap.WordWrap;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WordWrap_Execute(ICommand command, ref CommandStatus status, object instance)
    {
      // Hard cast: a model without ITextEditorWordWarp throws InvalidCastException here.
      var wordWrap = (ITextEditorWordWarp)viewModel;
      wordWrap.WordWrap = !wordWrap.WordWrap;
    }

    /// <summary>
    /// Builds the toolbar and panel. All representation buttons are check buttons in group 1, so at
    /// most one is pressed, and hex starts pressed. Scale, whitespace and word-wrap start hidden,
    /// the timer starts at 500 ms, and the warning label is added after mainPanel so BringToFront
    /// can raise it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
      components = new Container();
      saveLobDataMenu = new PopupMenu(barManager);
      btLoad = new BarButtonItem();
      btApply = new BarButtonItem();
      btCancel = new BarButtonItem();
      btSave = new BarButtonItem();
      btSaveLeft = new BarButtonItem();
      btSaveRight = new BarButtonItem();
      btClear = new BarButtonItem();
      btEHex = new BarButtonItem();
      btEPdf = new BarButtonItem();
      btEText = new BarButtonItem();
      btEXml = new BarButtonItem();
      btEHtml = new BarButtonItem();
      btERtf = new BarButtonItem();
      btEJson = new BarButtonItem();
      btESpatial = new BarButtonItem();
      btEImage = new BarButtonItem();
      btCopy = new BarButtonItem();
      btPaste = new BarButtonItem();
      btCut = new BarButtonItem();
      btScale = new BarButtonItem();
      btShowWhiteSpaces = new BarButtonItem();
      btWordWrap = new BarButtonItem();
      barDockControlBottom = new BarDockControl();
      barDockControlLeft = new BarDockControl();
      barDockControlRight = new BarDockControl();
      forceHex = new LabelControl();
      toolTipController = new ToolTipController();
      updateTimer = new System.Windows.Forms.Timer();
      mainPanel = new XtraPanel();
      ((ISupportInitialize)barManager).BeginInit();
            barAndDockingController.BeginInit();
      SuspendLayout();
      // 
      // updateTimer
      // 
      updateTimer.Interval = 500;
      updateTimer.Enabled = true;
      updateTimer.Tick += UpdateTimer_Tick;
      // 
      // forceHex
      // 
      forceHex.Visible = false;
      forceHex.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      // 
      // barManager
      // 
      barManager.Controller = barAndDockingController;
      barManager.DockControls.Add(barDockControlTop);
      barManager.DockControls.Add(barDockControlBottom);
      barManager.DockControls.Add(barDockControlLeft);
      barManager.DockControls.Add(barDockControlRight);
      barManager.Form = this;
      barManager.Items.AddRange(new BarItem[]
      {
        btLoad,
        btSave,
        btSaveLeft,
        btSaveRight,
        btApply,
        btCancel,
        btClear,
        btEHex,
        btEText,
        btEXml,
        btEHtml,
        btERtf,
        btEPdf,
        btEJson,
        btEImage,
        btESpatial,
        btScale,
        btShowWhiteSpaces,
        btWordWrap,
        btCopy,
        btPaste,
        btCut
      });
      barManager.MenuAnimationType = AnimationType.System;
      barManager.ShowShortcutInScreenTips = false;
      barManager.ToolTipController = toolTipController;
      // 
      // toolTipController
      // 
      toolTipController.ToolTipType = ToolTipType.Standard;
      toolTipController.BeforeShow += ToolTipController_BeforeShow;
      // 
      // toolBar
      // 
      toolBar.BarName = "LobEditorBar";
      toolBar.CanDockStyle = BarCanDockStyle.Top;
      toolBar.DockCol = 0;
      toolBar.DockRow = 0;
      toolBar.DockStyle = BarDockStyle.Top;
      toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[]
      {
        new LinkPersistInfo(btLoad),
        new LinkPersistInfo(btSave),
        new LinkPersistInfo(btClear),
        new LinkPersistInfo(btApply, true),
        new LinkPersistInfo(btCancel),
        new LinkPersistInfo(btCopy, true),
        new LinkPersistInfo(btPaste),
        new LinkPersistInfo(btCut),
        new LinkPersistInfo(btEHex, true),
        new LinkPersistInfo(btEText),
        new LinkPersistInfo(btEXml),
        new LinkPersistInfo(btEHtml),
        new LinkPersistInfo(btERtf),
        new LinkPersistInfo(btEPdf),
        new LinkPersistInfo(btEJson),
        new LinkPersistInfo(btEImage),
        new LinkPersistInfo(btESpatial),
        new LinkPersistInfo(btScale),
        new LinkPersistInfo(btShowWhiteSpaces, true),
        new LinkPersistInfo(btWordWrap)
      });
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
      btSaveLeft.ItemClick += SaveButton_ItemClick;
      // 
      // btSaveRight
      // 
      btSaveRight.Enabled = false;
      btSaveRight.Caption = "Save Data at the &Right";
      btSaveRight.Name = "btSaveRight";
      btSaveRight.ItemClick += SaveButton_ItemClick;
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
      // btEHex
      // 
      btEHex.ButtonStyle = BarButtonStyle.Check;
      btEHex.Down = true;
      btEHex.GroupIndex = 1;
      btEHex.Name = "btHex";
      // 
      // btEText
      // 
      btEText.ButtonStyle = BarButtonStyle.Check;
      btEText.GroupIndex = 1;
      btEText.Name = "btText";
      // 
      // btEXml
      // 
      btEXml.ButtonStyle = BarButtonStyle.Check;
      btEXml.GroupIndex = 1;
      btEXml.Name = "btXml";
      // 
      // btEHtml
      // 
      btEHtml.ButtonStyle = BarButtonStyle.Check;
      btEHtml.GroupIndex = 1;
      btEHtml.Name = "btHtml";
      // 
      // btERtf
      // 
      btERtf.ButtonStyle = BarButtonStyle.Check;
      btERtf.GroupIndex = 1;
      btERtf.Name = "btRtf";
      // 
      // btEJson
      // 
      btEJson.ButtonStyle = BarButtonStyle.Check;
      btEJson.GroupIndex = 1;
      btEJson.Name = "btJson";
      // 
      // btESpatial
      // 
      btESpatial.ButtonStyle = BarButtonStyle.Check;
      btESpatial.GroupIndex = 1;
      btESpatial.Name = "btSpatial";
      // 
      // btEPdf
      // 
      btEPdf.ButtonStyle = BarButtonStyle.Check;
      btEPdf.GroupIndex = 1;
      btEPdf.Name = "btPdf";
      // 
      // btEImage
      // 
      btEImage.ButtonStyle = BarButtonStyle.Check;
      btEImage.GroupIndex = 1;
      btEImage.Name = "btImage";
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
      // DataViewerControl
      // 
      Controls.AddRange(new Control[]
      {
        mainPanel,
        barDockControlLeft,
        barDockControlRight,
        barDockControlBottom,
        barDockControlTop,
        forceHex
      });
      Name = "DataViewControl";
      components.Add(updateTimer);
      Size = new Size(656, 432);
      ((ISupportInitialize)barManager).EndInit();
            barAndDockingController.EndInit();
      ResumeLayout(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LocalizeResources()
    {
      // Replaces the left and right save captions set in InitializeComponent with localized
      // resource strings, so it must run after InitializeComponent.
      btSaveLeft.Caption = DataEditorRes.DataViewerControl_btSaveLeft_Caption;
      btSaveRight.Caption = DataEditorRes.DataViewerControl_btSaveRight_Caption;
    }

    /// <summary>Provides data for the apply and cancel events.</summary>
    public class HandledEventArgs : EventArgs
    {
      /// <summary>Gets or sets a value indicating whether the event was handled.</summary>
      public bool Handled
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set;
      }
    }
  }
}
