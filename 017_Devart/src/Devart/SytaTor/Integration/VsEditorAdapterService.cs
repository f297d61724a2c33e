/*
 * Wraps the editor adapters factory to get a classic text view's WPF host element or a text
 * buffer's data buffer, fetching the factory from the component model on first use.
 */
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Windows;

namespace Devart.SytaTor.Integration
{
  internal class VsEditorAdapterService : Interfaces.IEditorAdapterService
  {
    IVsEditorAdaptersFactoryService _factoryService;

    public VsEditorAdapterService()
    {
    }

    private IVsEditorAdaptersFactoryService GetFactoryService()
    {
      // Looked up once and cached in the field.
      if (_factoryService == null)
      {
        var componentModel = (IComponentModel)Devart.Shell.ServiceManager.GetService<IPackageIntegration>().GetService<Microsoft.VisualStudio.ComponentModelHost.SComponentModel>();
        _factoryService = componentModel.GetService<IVsEditorAdaptersFactoryService>();
      }
      return _factoryService;
    }

    public FrameworkElement GetHostElement(IVsTextView vsTextView)
    {
      try
      {
        // Null when the text view has no WPF view. A cache error, matched by type name only,
        // becomes a MessageException with the same message.
        return GetFactoryService().GetWpfTextView(vsTextView)?.VisualElement;
      }
      catch(Exception e) when(e.GetType().Name.Equals("InvalidMEFCacheException"))
      {
        throw new Devart.Shell.MessageException(e.Message);
      }
    }

    public object GetDataBuffer(IVsTextLines vsTextLines)
    {
      return GetFactoryService().GetDataBuffer(vsTextLines);
    }
  }
}
