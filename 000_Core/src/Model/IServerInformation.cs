using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// What a connection knows of its server (parts 003, 005-008, 011, 016, 017, 020, 021): the provider, the version as a
  /// number (major * 1000000 + minor * 10000 + build, so 9000000 is version 9) and named properties ("IsSqlAzure" ...).
  /// </summary>
  public partial interface IServerInformation
  {
    Guid Provider { get; }

    long ServerVersionNumber { get; }

    bool IsPropertySupported(string name);

    object GetProperty(string name);
  }
}
