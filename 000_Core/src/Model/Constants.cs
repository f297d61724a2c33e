using System;

namespace Devart.Shell
{
  /// <summary>
  /// Ids the parts share: the SQL Server provider, whose IoC container holds the SQL Server services.
  /// </summary>
  public static partial class Constants
  {
    public static readonly Guid SqlProviderId = new Guid("AF67FD12-04DD-4550-BB30-D63E83F7310F");
  }
}
