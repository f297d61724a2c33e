namespace Devart.SytaTor
{
  public partial interface ILocation
  {
    // Where a model's objects come from (part 008: a snapshot file): its moniker (a path ...) and kind.
    string Moniker { get; }

    LocationType Type { get; }
  }

  public enum LocationType
  {
    Server,
    File,
    Script
  }
}
