using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// Ids the parts share (004, 007, 011, 014, 016, 017, 021): the SQL Server provider's, whose IoC container holds
  /// that provider's services.
  /// </summary>
  public static partial class Constants
  {
    public static readonly Guid SqlProviderId = new Guid("3C545BAE-4231-4BE2-BEC2-F44BE156D7E1");
  }
}
