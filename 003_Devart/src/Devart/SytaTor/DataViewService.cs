/*
 * Tracks which LOB data provider is active and keeps the Data Viewer tool window showing that
 * provider's data. Setting ActiveLobDataControl subscribes to the provider's Dismiss and
 * LobDataChanged events. Change notifications are batched through a 200 ms timer, or applied at
 * once when forced, and every refresh goes through UpdateDataViewer, which reads the current and
 * diff data or clears the grid. A Dismiss only starts a 1 ms timer, so the provider is dropped
 * later. The class also creates data views, table editors and LOB instances.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor
{
  public class DataViewService : IDataViewService
  {
    /// <summary>
    /// Looked up once in the constructor; DefaultDataView and Window both return this same window.
    /// </summary>
    private IToolWindow dataWindow;
    private ILobDataProvider activeProvider;
    /// <summary>
    /// Provider whose data was last read into the viewer. It is kept when the active provider
    /// changes, so CloseLobProvider can tell whether the grid still shows a closed provider's data.
    /// </summary>
    private ILobDataProvider shownProvider;
    /// <summary>
    /// Same object as activeProvider when it implements IDiffLobDataProvider, otherwise null.
    /// </summary>
    private IDiffLobDataProvider diffProvider;
    private Timer dismissTimer;
    private Timer updateTimer;
    private void OnDismissTimerTick(object sender, EventArgs e)
    {
      // Any assignment to ActiveLobDataControl before this tick stops the timer, even re-assigning
      // the same provider, so the dismiss never runs.
      dismissTimer.Stop();
      ActiveLobDataControl = null;
    }

    private void OnUpdateTimerTick(object sender, EventArgs e)
    {
      updateTimer.Stop();
      UpdateDataViewer(false);
    }

    private IDataViewGrid GetDataViewer()
    {
      IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.DataViewer);
      // A hidden viewer still counts when it is the active window. Returning null here makes every
      // update a no-op rather than creating or showing the window.
      if (toolWindow == null || (!toolWindow.Visible && ServiceManager.Windows.ActiveWindow != toolWindow))
        return null;
      if (!toolWindow.IsControlCreated)
        return null;
      IDataViewGrid control = (IDataViewGrid) (object) toolWindow.HostedControl;
      if (((Control) control).IsDisposed)
        return null;
      return control;
    }

    private void UpdateDataViewer(bool clear)
    {
      IDataViewGrid control = this.GetDataViewer();
      if (control == null)
        return;
      ILobData newData = null;
      ILobData oldData = null;
      string message = null;
      if (!clear)
      {
        // Only DbException is caught; its message is shown as a warning after the grid is reset.
        // Other exceptions propagate to the caller.
        try
        {
          if (activeProvider != null)
          {
            newData = activeProvider.CurrentLobData;
            // Recorded even when CurrentLobData returns null.
            shownProvider = activeProvider;
          }
          if (diffProvider != null)
            oldData = diffProvider.DiffLobData;
        }
        catch (DbException ex)
        {
          message = ex.Message;
          Tracer.WriteException(ex);
        }
      }
      // newData stays null when clearing, when there is no provider, when the provider has no
      // data, or when reading it failed. If only the diff read throws, newData is still set, so it
      // is shown without a diff and the message is not displayed.
      if (newData != null)
      {
        control.BeginEdit(newData, oldData, true);
        return;
      }
      control.ClearAllView();
      control.EndEdit(false);
      control.BeginEdit(null, null, true);
      if (string.IsNullOrEmpty(message))
        return;
      control.ShowWarning(message, true);
    }

    private void OnLobDataChanged(object sender, LobDataChangedEventArgs e)
    {
      // Each non-forced change restarts the 200 ms wait. For example, changes at 0, 100 and 150 ms
      // produce a single update at about 350 ms.
      if (updateTimer.Enabled)
        updateTimer.Stop();
      if (e.ForceUpdate)
      {
        UpdateDataViewer(false);
      }
      else
      {
        updateTimer.Start();
        return;
      }
    }

    private void OnDataViewerRequiresValue(EventArgs e)
    {
      UpdateDataViewer(false);
    }

    private void OnProviderDismiss(object sender, EventArgs e)
    {
      dismissTimer.Start();
    }

    public DataViewService()
    {
      Tracer.WriteInfoLine("DataViewService: Create service.");
      dataWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.DataWindow);
      dismissTimer = new Timer();
      // A Windows Forms timer ticks on the UI message loop, so the dismiss runs only after the
      // current event handling returns.
      dismissTimer.Interval = 1;
      dismissTimer.Tick += new EventHandler(OnDismissTimerTick);
      updateTimer = new Timer();
      updateTimer.Interval = 200;
      updateTimer.Tick += new EventHandler(OnUpdateTimerTick);
      // The Data Viewer, when first created, asks for the active provider's value.
      ServiceManager.Events.GetEvent<DataViewerRequiresValue>().Subscribe(OnDataViewerRequiresValue);
    }

    /// <summary>Gets or sets active lob data control.</summary>
    public ILobDataProvider ActiveLobDataControl
    {
      get
      {
        return activeProvider;
      }
      set
      {
        // Stopped before the equality check, so re-setting the current provider also cancels a
        // pending dismiss.
        dismissTimer.Stop();
        if (activeProvider == value)
          return;
        // Drops any batched update that belongs to the outgoing provider.
        updateTimer.Stop();
        if (activeProvider != null)
        {
          activeProvider.Dismiss -= new EventHandler<EventArgs>(OnProviderDismiss);
          activeProvider.LobDataChanged -= new EventHandler<LobDataChangedEventArgs>(OnLobDataChanged);
          activeProvider = null;
          diffProvider = null;
        }
        activeProvider = value;
        diffProvider = value as IDiffLobDataProvider;
        if (activeProvider == null)
          return;
        activeProvider.Dismiss += new EventHandler<EventArgs>(OnProviderDismiss);
        activeProvider.LobDataChanged += new EventHandler <LobDataChangedEventArgs>(OnLobDataChanged);
      }
    }

    /// <summary>Gets the default data view.</summary>
    public IDataView DefaultDataView
    {
      get
      {
        return (IDataView) (object) this.dataWindow.HostedControl;
      }
    }

    /// <summary>Gets the window interface of the default data view.</summary>
    public IWindow Window
    {
      get
      {
        return dataWindow;
      }
    }

    /// <summary>Creates a data view (IDataView interface of a grid) that can be used to display grid data.</summary>
    public IDataView CreateDataView()
    {
      return new DataViewControl();
    }

    /// <summary>Creates a data table editor.</summary>
    /// <param name="externalRefresh">Whether editor can call Refresh method of ITableSource.</param>
    /// <param name="options">The global options to initialize editor.</param>
    /// <param name="canSetOptions">Whether editor can update global options.</param>
    /// <returns>An object that implements the IDataTableEditor interface.</returns>
    public virtual IDataTableEditor CreateDataTableEditor(bool externalRefresh, IOptionGroup options, bool canSetOptions)
    {
      return new DataTableEditorControl(externalRefresh, options, canSetOptions);
    }

    /// <summary>Creates a lob data instance.</summary>
    /// <param name="binary">Whether the lob data is binary.</param>
    /// <returns>An object that implements the ILobData interface.</returns>
    public ILobData CreateLobData(bool binary)
    {
      return new Lob(binary);
    }

    /// <summary>Shows Data Viewer window.</summary>
    public void ShowDataViewer()
    {
      IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.DataViewer);
      // Records whether the window was hidden before Activate. The refresh below runs only in that
      // case.
      bool flag = !toolWindow.Visible;
            toolWindow.Activate();
      if (!flag)
        return;
      this.UpdateDataViewer(false);
    }

    public void CloseLobProvider(ILobDataProvider sender)
    {
      // Passing true empties the grid without reading any provider.
      if (sender == shownProvider)
        UpdateDataViewer(true);
      if (sender != activeProvider)
        return;
      // Assigns the field directly instead of using the ActiveLobDataControl setter, so event
      // subscriptions, diffProvider and the timers are left unchanged.
      activeProvider = null;
    }
  }
}
