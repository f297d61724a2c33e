/*
 * FromValue chooses the VsUI type name by testing the value's runtime type in a fixed order, and
 * every instance it creates has format 0. The getters return the stored fields with S_OK.
 */
using System;
using System.Runtime.InteropServices;
using Devart;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Runtime.CompilerServices;

namespace VsUiWrappers
{
  /// <summary>
  /// A COM-visible wrapper that hands a value to the shell UI. The getters report the type and
  /// format given at construction.
  /// </summary>
  [ComVisible(true)]
  class VsUiObject : IVsUIObject
  {
    readonly object data;
    readonly string type;
    readonly uint format;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VsUiObject(object value, string type, uint format)
    {
      data = value;
      this.type = type;
      this.format = format;
    }

    /// <summary>
    /// Compares values with object.Equals against the other object's data, so a boxed 5 equals
    /// another boxed 5. A failing get_Data HRESULT is thrown as an exception instead of being
    /// returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int Equals(IVsUIObject uiObject, out bool pfEquals)
    {
      Marshal.ThrowExceptionForHR(uiObject.get_Data(out object otherData));
      pfEquals = Equals(otherData, data);

      return VSConstants.S_OK;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int get_Data(out object pData)
    {
      pData = data;

      return VSConstants.S_OK;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int get_Format(out uint pFormat)
    {
      pFormat = format;

      return VSConstants.S_OK;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int get_Type(out string pType)
    {
      pType = type;

      return VSConstants.S_OK;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static VsUiObject FromValue(object value)
    {
      // Null is rejected before the type tests, so FromValue never wraps a null value.
      Guard.ArgumentNotNull(value, nameof(value));

      if (value is string)
        return new VsUiObject(value, "VsUI.String", 0);
      if (value is bool)
        return new VsUiObject(value, "VsUI.Boolean", 0);
      if (value is int)
        return new VsUiObject(value, "VsUI.Int32", 0);
      if (value is byte)
        return new VsUiObject(value, "VsUI.Byte", 0);
      if (value is uint)
        return new VsUiObject(value, "VsUI.DWord", 0);
      if (value is ulong)
        return new VsUiObject(value, "VsUI.QWord", 0);
      if (value is double)
        return new VsUiObject(value, "VsUI.Double", 0);
      if (value is IVsUIDataSource)
        return new VsUiObject(value, "VsUI.DataSource", 0);

      // Any other type ends here. For example, 5L is a long, not an int, so it is rejected.
      throw new NotSupportedException("Value of type " + value.GetType().Name + " not supported");
    }
  }
}
