/*
 * Feeds a window frame's selection to the IDE's property browser. UpdateSelectionContainer finds
 * the frame's selection tracker, gives it a container whose selectable list passes through
 * SelectableListFilter subscribers, then raises SelectionChanged. Filtering and notification go
 * through the property browser service registered with the service manager, not necessarily this
 * instance. Several other members are fixed values, empty or throw.
 */
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;
using Devart.Shell.Common;
using ITrackSelection = Microsoft.VisualStudio.Shell.Interop.ITrackSelection;

namespace Devart.SytaTor.Integration
{
  public sealed class VsPropertyBrowserService : IVsPropertyBrowserService
  {
    VsToolWindow _vsToolWindow;
    IVsUIShell _vsUIShell;

    /// <summary>
    /// Captures the property browser tool window and the UI shell once; Window returns the first,
    /// and UpdateSelectedObject does nothing when the second is null.
    /// </summary>
    public VsPropertyBrowserService()
    {
      _vsToolWindow = ServiceManager.Windows.FindToolWindow(ShellToolWindows.PropertyBrowser) as VsToolWindow;
      _vsUIShell = (IVsUIShell)Devart.Shell.ServiceManager.GetService<IPackageIntegration>().GetService<SVsUIShell>();
    }

    public void UpdateSelectionContainer(IVsWindowFrame windowFrame, ICollection selectedObjects)
    {
      if (windowFrame == null)
        return;

      Guid slotGuid;
      
      windowFrame.GetGuidProperty((int)__VSFPROPID.VSFPROPID_GuidPersistenceSlot, out slotGuid);
      
      if (slotGuid == ShellToolWindows.PropertyBrowser)
      {
        //It has already been added as PropertyBrowser window itself
        return; 
      }

      object var = null;
      // The frame's OLE service provider is wrapped in a managed one; a frame without one ends the
      // call.
      windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_SPFrame, out var);

      System.IServiceProvider sp = null;

      if (var is Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
        sp = new ServiceProvider(var as Microsoft.VisualStudio.OLE.Interop.IServiceProvider);

      if (sp == null)
        return;

      ITrackSelection trackSelection = null;
      
      try
      {
        // A failed lookup is traced with the frame's caption and, like a missing tracker, ends the
        // call without notifying anyone.
        trackSelection = (ITrackSelection)sp.GetService(typeof(ITrackSelection));
      }
      catch (Exception ex)
      {
        windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out var);
        Tracer.WriteLine(string.Format("Failed to retrieve TrackSelection for \"{0}\": {1}", var, ex.Message));
      }
      
      if (trackSelection == null)
        return;

      // SelectedObjects is the full selection; SelectableObjects holds only the components the
      // filter accepts, or null when none pass.
      var container = new SelectionContainer(false, false);
      container.SelectedObjects = selectedObjects;
      container.SelectableObjects = GetFilteredList(selectedObjects);

      trackSelection.OnSelectChange(container);

      // Notify subscribers
      var propertyBrowserService = ServiceManager.PropertyBrowser as VsPropertyBrowserService;
      if (propertyBrowserService != null)
        propertyBrowserService.OnSelectionChanged(selectedObjects);
    }

    /// <summary>
    /// Keeps only IComponent items that DisplayObject accepts, returning null rather than an empty
    /// list when the input is null or nothing passes. Example: components A and B around a string,
    /// with B filtered out, give a list holding only A.
    /// </summary>
    private static ICollection GetFilteredList(ICollection list)
    {
      ArrayList array = null;
      if (list != null)
      {
        var enumerator = list.GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext())
        {
          var component = enumerator.Current as IComponent; ;
          if (component != null && ((VsPropertyBrowserService)(ServiceManager.PropertyBrowser)).DisplayObject(component))
          {
            if (array == null)
              array = new ArrayList();

            array.Add(component);
          }
        }
      }
      return array;
    }

    private bool DisplayObject(IComponent obj)
    {
      // With no subscribers every component is shown. All handlers share one args object, so the
      // Display value left by the last decides; the host is null when the component has no site or
      // its site has no designer host.
      if (m_filter != null)
      {
        string typeName = obj.GetType().FullName;
        IDesignerHost host = null;
        var site = obj.Site;

        if (site != null)
          host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;

        SelectableListFilterEventArgs eventArgs = new SelectableListFilterEventArgs(host, obj, typeName);
        m_filter(this, eventArgs);

        if (!eventArgs.Display)
          return false;
      }
      return true;
    }

    private void OnSelectionChanged(ICollection newSelection)
    {
      // The new selection is passed as the sender, with null event args.
      if (SelectionChanged != null)
        SelectionChanged(newSelection, null);
    }

    #region IPropertyBrowserService Members

    public bool AllowShowDescription
    {
      // Always true; assignments are ignored.
      get { return true; }
      set { }
    }

    public object SelectedObject
    {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    public ICollection SelectedObjects
    {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    public IWindow Window
    {
      get { return _vsToolWindow; }
    }

    public void ClearSelectedObject()
    {
      // NOP
    }

    public void UpdateSelectedObject(bool force)
    {
      // Asks the shell to refresh the property browser.
      if (_vsUIShell != null)
        _vsUIShell.RefreshPropertyBrowser(-1);
    }

    public void Load()
    { }

    public void Unload()
    { }

    public event Devart.Shell.BrowseObjectChangedEventHandler SelectionChanged;
    #endregion

    #region ISelectableObjectList Members

    /// <summary>
    /// Backing delegate for SelectableListFilter, read by DisplayObject.
    /// </summary>
    private EventHandler<SelectableListFilterEventArgs> m_filter;

    public event EventHandler<SelectableListFilterEventArgs> SelectableListFilter
    {
      add { m_filter += value; }
      remove { m_filter -= value; }
    }

    #endregion
  }
}
