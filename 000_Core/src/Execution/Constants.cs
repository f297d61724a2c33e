using System;

namespace Devart.SytaTor
{
  public static partial class Constants
  {
    /// <summary>
    /// The SQL Server provider: the id of its container and of the rules written for it.
    /// </summary>
    public static readonly Guid SqlProviderId = new Guid("AA8AFE9C-7D62-4564-B477-C12E62E0F440");
  }
}
