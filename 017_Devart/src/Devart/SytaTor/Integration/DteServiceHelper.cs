/*
 * Fetches services from the IDE's automation object by treating it as an OLE service provider and
 * requesting the IUnknown of a service GUID. The generic overloads read that GUID from a type: one
 * from the returned type itself, the other from a separate service type before casting to an
 * interface.
 */
using EnvDTE80;
using System;
using System.Runtime.InteropServices;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Devart.SytaTor.Integration
{
  internal static class DteServiceHelper
  {
    private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

    public static object GetService(DTE2 dte, Guid serviceGuid)
    {
      var serviceProvider = (IOleServiceProvider)dte;
      object service = null;
      if (serviceProvider != null)
      {
        IntPtr pUnknown = IntPtr.Zero;
        Guid iid = IID_IUnknown;
        // A negative HRESULT or a null pointer leaves the result null.
        if (serviceProvider.QueryService(ref serviceGuid, ref iid, out pUnknown) >= 0 && pUnknown != IntPtr.Zero)
        {
          try
          {
            service = Marshal.GetObjectForIUnknown(pUnknown);
          }
          finally
          {
            Marshal.Release(pUnknown);
          }
        }
      }
      return service;
    }

    public static T GetService<T>(DTE2 dte)
    {
      return (T)GetService(dte, typeof(T).GUID);
    }

    public static TInterface GetService<TService, TInterface>(DTE2 dte)
    {
      return (TInterface)GetService(dte, typeof(TService).GUID);
    }
  }
}
