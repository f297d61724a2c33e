/*
 * Wraps a CLR value as a COM-visible UI object that reports the value, a type name and a format.
 * FromObject picks the type name from the value's runtime type with format 0, and Equals compares
 * the stored values.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration
{
  [ComVisible(true)]
  class VsUIObject : IVsUIObject
  {
    private object _obj;
    private string _type;
    private uint _format;

    /// <summary>
    /// type and format are stored and reported by get_Type and get_Format.
    /// </summary>
    public VsUIObject(object obj, string type, uint format)
    {
      _obj = obj;
      _type = type;
      _format = format;
    }

    public int Equals(IVsUIObject other, out bool isEqual)
    {
      object other_obj;
      // A failing HRESULT from the other object throws instead of returning; equality is
      // object.Equals on the two values, so a boxed int 5 equals another boxed int 5.
      Marshal.ThrowExceptionForHR(other.get_Data(out other_obj));
      isEqual = object.Equals(other_obj, _obj);

      return VSConstants.S_OK;
    }

    public int get_Data(out object pvar)
    {
      pvar = _obj;

      return VSConstants.S_OK;
    }

    public int get_Format(out uint pFormat)
    {
      pFormat = _format;

      return VSConstants.S_OK;
    }

    public int get_Type(out string pbstrType)
    {
      pbstrType = _type;

      return VSConstants.S_OK;
    }

    public static VsUIObject FromObject(object value)
    {
      Guard.ArgumentNotNull(value, nameof(value));

      // Example: 5 maps to VsUI.Int32, while a long 5L or a float matches no check and throws
      // NotSupportedException.
      if (value is string)
        return new VsUIObject(value, "VsUI.String", 0);

      if (value is bool)
        return new VsUIObject(value, "VsUI.Boolean", 0);

      if (value is int)
        return new VsUIObject(value, "VsUI.Int32", 0);

      if (value is byte)
        return new VsUIObject(value, "VsUI.Byte", 0);

      if (value is uint) //means what can be DWORD in COM
        return new VsUIObject(value, "VsUI.DWord", 0);

      if (value is ulong) //means what can be QWORD in COM
        return new VsUIObject(value, "VsUI.QWord", 0);

      if (value is double)
        return new VsUIObject(value, "VsUI.Double", 0);

      if (value is IVsUIDataSource)
        return new VsUIObject(value, "VsUI.DataSource", 0);

      throw new NotSupportedException("Value of type " + value.GetType().Name + " not supported");
    }
  }
}
