using System;

namespace Devart.SytaTor
{
  /// <summary>The shared ids under the name 007's DML generator uses (SytaTor.Constants): the same SQL Server provider id.</summary>
  public static class Constants
  {
    public static readonly Guid SqlProviderId = Devart.Shell.Constants.SqlProviderId;
  }
}
