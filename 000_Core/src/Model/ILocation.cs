namespace Devart.SytaTor
{
  /// <summary>Where a model's objects come from (a snapshot file): its moniker (a path ...) and kind.</summary>
  public interface ILocation
  {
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
