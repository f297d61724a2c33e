namespace Devart.Shell.Wizards
{
  /// <summary>How the progress page shows progress (the wizard's "ProgressType" property).</summary>
  public enum ProgressType
  {
    Bar,
    DoubleBar,
    Circle
  }
}
