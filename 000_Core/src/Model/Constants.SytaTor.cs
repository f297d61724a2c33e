using System;

namespace Devart.SytaTor
{
  /// <summary>The provider ids as 007 names them (Devart.SytaTor.Constants); the same ids as Devart.Shell.Constants.</summary>
  public static class Constants
  {
    public static readonly Guid SqlProviderId = Devart.Shell.Constants.SqlProviderId;
  }
}
