/*
 * Holds the full text of one executed query whose preview was truncated, stored as its own LiteDB
 * document and linked back to its query record through QueryInfoId.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Devart.SytaTor.ExecutionHistory;
using LiteDB;
namespace Devart.SytaTor.ExecutionHistory
{
  public class FullQuerySerializationItem
  {
    public FullQuerySerializationItem()
    {
    }

    public FullQuerySerializationItem( ObjectId queryInfoId, string fullQueryText )
      : this()
    {
      FullQueryText = fullQueryText;
      QueryInfoId = queryInfoId;
    }

    /// <summary>
    /// With auto-id enabled, LiteDB fills Id on insert when it is still empty.
    /// </summary>
    [BsonIdAttribute(true)]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public ObjectId Id { get; set; }

    /// <summary>
    /// Holds the Id of the ExecutedQueryInfo record this text belongs to; HistoryStore looks up and
    /// deletes by this field.
    /// </summary>
    public ObjectId QueryInfoId { get; set; }

    public String FullQueryText { get; set; }
  }
}
