namespace Devart.Shell.Wizards
{
  /// <summary>How the progress page shows progress (the wizard's "ProgressType" property).</summary>
  public enum ProgressType
  {
    Bar,
    DoubleBar,
    Circle,
    // Members the parts (005, 010) use: other names of the members above, then new ones.
    Standard = Bar,
    Percent = Bar,
    Objects = Circle,
    Rows = Bar,
    RecordsOfCurrentObject = DoubleBar,
    None = 3
  }
}
