using System;

namespace Devart.SytaTor
{
  /// <summary>Ids the program's parts share (007, 016, 021): the SQL Server provider's, which keys its IoC container.</summary>
  public static class Constants
  {
    public static readonly Guid SqlProviderId = new Guid("8bd10b83-3def-490b-9a9a-6a17295d2f34");
  }
}
