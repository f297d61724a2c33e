using System;
using System.IO;
using System.Text;

namespace Devart.SytaTor
{
  /// <summary>
  /// A large value of a cell (Lob) as the views, the viewer and the grid use it.
  /// </summary>
  public interface ILobData : System.IDisposable
  {
    event EventHandler Loaded;
    event EventHandler Saved;
    event EventHandler ValueChanged;

    Guid Provider { get; }
    bool Binary { get; }
    LobFormat DetectedFormat { get; }
    Encoding Encoding { get; set; }
    bool Editable { get; }
    bool Modified { get; }
    bool ContainsInvalidData { get; }
    bool IsKnownSize { get; }
    bool IsTextStream { get; set; }
    long Size { get; }
    object Value { get; set; }

    void Initialize(object content);
    object GetFormattedValue(LobFormat format);
    void Load(string fileName, Encoding fileEncoding, LobFormat format);
    void Load(Stream stream, LobFormat format);
    void Save(string fileName, Encoding fileEncoding, LobFormat format);
    void Save(Stream stream, LobFormat format);
    void Clear();
  }

  /// <summary>
  /// A control whose current cell value the data viewer shows (the grid, a lookup's popup).
  /// </summary>
  public interface ILobDataProvider
  {
    ILobData CurrentLobData { get; }
    event EventHandler<EventArgs> Dismiss;
    event EventHandler<LobDataChangedEventArgs> LobDataChanged;
  }
}
