using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// The ids of the program's tool windows, as the parts find them with IWindowService.FindToolWindow (parts 003, 006,
  /// 010, 012, 015): each is the Id of the window's [ToolWindow] attribute.
  /// </summary>
  public static class ToolWindows
  {
    /// <summary>003 DataWindowControl.</summary>
    public static readonly Guid DataWindow = new Guid("6B4050CF-886B-47B7-8980-890EA0061F4B");

    /// <summary>003 DataViewerControl.</summary>
    public static readonly Guid DataViewer = new Guid("66042C70-062A-4297-A321-E86F94885B00");

    /// <summary>010 BreakpointsControl.</summary>
    public static readonly Guid Breakpoints = new Guid("1274EDA1-BEF5-4A3A-AC87-F018350E3CDE");

    /// <summary>010 WatchesControl.</summary>
    public static readonly Guid Watches = new Guid("7C52F745-814E-474D-AC62-55448C2145FA");

    /// <summary>010 CallStackControl.</summary>
    public static readonly Guid CallStack = new Guid("0504FF91-9D61-11D0-A794-00A0C9110051");

    /// <summary>010 CallStackControlMdi.</summary>
    public static readonly Guid CallStackExt = new Guid("D06D7F8A-6ED9-495B-9827-A9EE37C562E7");

    /// <summary>012 ExecutionHistoryToolWindowControl.</summary>
    public static readonly Guid ExecutionHistory = new Guid("F89B10A0-567A-469F-A0E6-ED97FDF4A36B");

    /// <summary>016 FindInvalidObjectsSqlServerToolWindow.</summary>
    public static readonly Guid FindInvalidObjects = new Guid("613C2FBF-E7E2-4D3D-92FF-EB3A403AFF41");

    /// <summary>023 DocumentSessionToolWindow.</summary>
    public static readonly Guid DocumentSession = new Guid("4307087B-0DE9-4AC0-8497-06A6A6D34BBE");

    /// <summary>The object summary window (006, 007), which no [ToolWindow] declares: its window takes this id.</summary>
    public static readonly Guid Summary = new Guid("59340358-1718-400E-986F-D007EE2BC344");
  }
}
