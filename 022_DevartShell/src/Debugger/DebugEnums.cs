namespace Devart.Shell.Debugger
{
  /// <summary>
  /// How a debug session continues.
  /// </summary>
  public enum StepKind
  {
    Into,
    Over,
    Out,
    Go,
    Breakpoint,
    ByBreakpoint,
    Stop
  }

  /// <summary>
  /// Session in which a debug error happened.
  /// </summary>
  public enum SessionType
  {
    Other,
    Target,
    ProcDebug,
    Validation
  }

  /// <summary>
  /// Kind of the program unit of a frame; Unknown is the value of a frame not resolved yet.
  /// </summary>
  public enum UnitType
  {
    Unknown = -1,
    None = 0,
    Procedure,
    Function,
    Trigger,
    Package,
    PackageBody,
    TypeBody
  }

  /// <summary>
  /// Name space of the program unit of a frame; Invalid marks a frame without one.
  /// </summary>
  public enum NameSpace
  {
    None = 0,
    Application,
    Package,
    Trigger,
    Other,
    Unknown,
    Invalid = 127
  }
}
