using System;

namespace Devart.Shell
{
  /// <summary>
  /// Ids the parts share: the SQL Server provider, whose IoC container holds the SQL Server services (014's
  /// execution-warning rules name it in their [Rule] attributes).
  /// </summary>
  public static partial class Constants
  {
    public static readonly Guid SqlProviderId = new Guid("AA8AFE9C-7D62-4564-B477-C12E62E0F440");
  }
}
