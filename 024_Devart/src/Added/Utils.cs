using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Keeps a window's place and size in the registry between runs.</summary>
  public static partial class RegUtils
  {
    /// <summary>
    /// Reads the window's stored bounds under HKCU\keyPath and applies the parts layout names
    /// (sizes are stored unscaled and multiplied by scale); then lets the caller read its own
    /// values. Returns false when nothing is stored.
    /// </summary>
    public static bool LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo layout, FormWindowState state, float scale,
      Action<RegistryKey> loadAdditionalInfo)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
      {
        if (key == null)
          return false;
        Rectangle bounds = form.Bounds;
        if ((layout & LayoutInfo.Location) != 0)
          bounds.Location = new Point((int)key.GetValue("Left", bounds.Left), (int)key.GetValue("Top", bounds.Top));
        if ((layout & LayoutInfo.Width) != 0)
          bounds.Width = (int)((int)key.GetValue("Width", (int)(bounds.Width / scale)) * scale);
        if ((layout & LayoutInfo.Height) != 0)
          bounds.Height = (int)((int)key.GetValue("Height", (int)(bounds.Height / scale)) * scale);
        form.Bounds = bounds;
        if ((layout & LayoutInfo.Size) != 0 && (int)key.GetValue("WindowState", (int)state) == (int)FormWindowState.Maximized)
          form.WindowState = FormWindowState.Maximized;
        loadAdditionalInfo?.Invoke(key);
        return true;
      }
    }

    /// <summary>Stores the window's normal bounds and state under HKCU\keyPath, then the caller's own values.</summary>
    public static void SaveRegistryWindowInfo(string keyPath, Form form, LayoutInfo layout, float scale, Action<RegistryKey> saveAdditionalInfo)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
      {
        Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        if ((layout & LayoutInfo.Location) != 0)
        {
          key.SetValue("Left", bounds.Left);
          key.SetValue("Top", bounds.Top);
        }
        if ((layout & LayoutInfo.Width) != 0)
          key.SetValue("Width", (int)(bounds.Width / scale));
        if ((layout & LayoutInfo.Height) != 0)
          key.SetValue("Height", (int)(bounds.Height / scale));
        key.SetValue("WindowState", (int)form.WindowState);
        saveAdditionalInfo?.Invoke(key);
      }
    }
  }

  /// <summary>Date and time helpers of the editors.</summary>
  public static partial class DateTimeUtils
  {
    private static readonly Regex FractionRun = new Regex(@"\.?[fF]+");

    /// <summary>DateTimeOffset exists on every framework the program runs on.</summary>
    public static bool IsDateTimeOffsetSupported { get { return true; } }

    public static bool IsDateTimeOffset(this Type type) { return type == typeof(DateTimeOffset); }

    public static object GetDateTimeOffset(DateTime value, TimeSpan offset)
    {
      return new DateTimeOffset(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), offset);
    }

    /// <summary>
    /// Gives the format with precision digits of fractional seconds: -1 keeps the format, 0 drops
    /// the fraction, otherwise the fraction gets that many digits (added after the seconds when
    /// the format has none).
    /// </summary>
    public static string OverridePrecision(int precision, string format)
    {
      if (precision < 0 || format == null)
        return format;
      string fraction = precision == 0 ? string.Empty : "." + new string('f', precision);
      if (FractionRun.IsMatch(format))
        return FractionRun.Replace(format, fraction, 1);
      int seconds = format.LastIndexOf("ss", StringComparison.Ordinal);
      return seconds < 0 ? format : format.Insert(seconds + 2, fraction);
    }
  }

  /// <summary>Operating system calls of the editors; Windows only, elsewhere no device context exists.</summary>
  public static class OSUtils
  {
    private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

    public static IntPtr GetWindowDC(IntPtr hWnd) { return IsWindows ? NativeGetWindowDC(hWnd) : IntPtr.Zero; }

    public static int ReleaseDC(IntPtr hWnd, IntPtr hdc) { return IsWindows && hdc != IntPtr.Zero ? NativeReleaseDC(hWnd, hdc) : 0; }

    [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
    private static extern IntPtr NativeGetWindowDC(IntPtr hWnd);

    [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
    private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr hdc);
  }
}
