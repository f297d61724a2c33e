using System;
using System.Xml;

namespace Devart.SytaTor.Snapshot
{
  /// <summary>Writes a snapshot's header and its object models as XML (parts 008, 009; a provider registers its own).</summary>
  public interface ISnapshotObjectSerializer
  {
    void Write(ISnapshotInfo info, XmlWriter writer);

    void Write(IDbObjectModel model, XmlWriter writer);
  }

  /// <summary>Writes values of one type, handing values inside them on to the context (parts 008, 009).</summary>
  public interface ITypeSerializer
  {
    void Write(XmlWriter writer, ISerializationContext context, object value);
  }

  /// <summary>Writes a value with the serializer registered for its type (parts 008, 009).</summary>
  public interface ISerializationContext
  {
    void Write<T>(XmlWriter writer, T value);
  }

  /// <summary>A snapshot's header: the server and database it was taken from, when, and the format's version.</summary>
  public interface ISnapshotInfo
  {
    string ServerName { get; }

    string ServerVersion { get; }

    DateTime Date { get; }

    string DatabaseName { get; }

    float SnapshotVersion { get; }

    Guid CategoryId { get; }
  }

  /// <summary>Writes a snapshot file: the header and the object models.</summary>
  public interface ISnapshotMapper
  {
    void Save(string filePath, ISnapshotInfo info, System.Collections.Generic.IList<IDbObjectModel> objects);
  }

  /// <summary>A snapshot file that can't be opened, written or read.</summary>
  public class InvalidSnapshotException : Exception
  {
    public InvalidSnapshotException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
