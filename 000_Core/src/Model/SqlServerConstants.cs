using System;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>Constants of the SQL Server parts (004, 016, 021 name them).</summary>
  public static partial class Constants
  {
    /// <summary>The id of the SQL Server database provider (its IoC container and its data).</summary>
    public static readonly Guid SqlProviderId = new Guid("22efc874-257e-4452-aed4-1d84915fdcd8");
  }
}
