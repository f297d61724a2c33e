using System;

namespace Devart.SytaTor
{
  /// <summary>A connection the program keeps (parts 005, 010, 015-017, 020): its name, provider and open support.</summary>
  public partial interface IDataConnection
  {
    string Name { get; }

    Guid Provider { get; }

    IDataConnectionSupport ConnectionSupport { get; }

    string DisplayConnectionString { get; }

    string DisplayText { get; }

    bool SuppressConnectForm { get; set; }

    void Open();

    void Close();

    bool IsValid { get; }

    System.Drawing.Image Image { get; }
  }
}
