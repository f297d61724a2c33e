/*
 * Implements the IdentityProperty SQL function, which reports the seed, increment or last value of
 * an identity column for an object id. Execute reads one row from sys.syscolpars through a command
 * that is built once and reused. Read decodes the stored idtval bytes according to the column's
 * type code. The decoded result is kept in a one-entry cache keyed by object id, so repeated calls
 * for the same object skip the query. A property is answered only when the decoded increment is
 * nonzero.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace IdentityPropertyFunctions
{
  internal class IdentityPropertyFunction: SQLiteScalarFunction<long?, string, long?>
  {
    /// <summary>
    /// Decoded identity settings for one object. A default instance, with ObjectId 0 and Increment
    /// 0, is the empty cache entry and answers every property with null.
    /// </summary>
    private struct IdentityColumnState
    {
      public long ObjectId;
      public long Seed;
      public long LastValue;
      public long Increment;
      public bool   HasLastValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IdentityPropertyFunction() : base("IdentityProperty")
    {
    }

    protected override long? Execute(long? objectId, string propertyName, SQLiteConnection connection)
    {
      if (objectId == null)
        return null;

      long objectIdValue = (long)objectId;
      // A query runs only when the id differs from the cached one. An object id of 0 matches the
      // empty default entry, so it returns null without querying.
      if (cached.ObjectId != objectIdValue)
      {
        // The entry is reset before the query, so when no row comes back the empty entry is left
        // rather than data for another object, and the next call for this id queries again.
        cached = new IdentityColumnState();
        SQLiteCommand cmd = CreateCommand(connection);
        cmd.Parameters[0].Value = objectIdValue;
        using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleRow))
        {
          if (rdr.Read())
          {
            // A null type code returns before the cache is filled, so the next call for this id
            // repeats the query.
            if (rdr[0] == DBNull.Value)
              return null;

            cached = Read(objectIdValue, rdr.GetByte(0), (byte[])rdr[1]);
          }
        }
      }
      switch (propertyName)
      {
        case ("SeedValue"):
          // A zero increment marks an entry that was never filled (no row, or a type code Read
          // does not handle), so every property returns null.
          if (cached.Increment != 0)
            return cached.Seed;
          break;
        case ("IncrementValue"):
          if (cached.Increment != 0)
            return cached.Increment;
          break;
        case ("LastValue"):
          if (cached.HasLastValue && cached.Increment != 0)
            return cached.LastValue;
          break;
      }
      return null;
    }

    /// <summary>
    /// Releases the cached command and clears the field, so CreateCommand would build a new one if
    /// Execute ran again.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (command != null) command.Dispose();
      command = null;
      base.Dispose(disposing);
    }

    private SQLiteCommand command;
    private IdentityColumnState cached;

    /// <summary>
    /// Builds the lookup command on first use, on the connection of that call, and afterwards
    /// returns the same instance. Execute overwrites its single parameter on each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private SQLiteCommand CreateCommand(IDbConnection connection)
    {
      if (command == null)
      {
        command = connection.CreateCommand() as SQLiteCommand;
        command.CommandText = @"
            select
              xtype,
              idtval
            from
              sys.syscolpars
            where
              idtval is not null and
              id = @objectId";
        command.Parameters.Add("objectId", DbType.Int32);
      }
      return command;
    }

    /// <summary>
    /// Decodes idtval by type code. Each integer layout stores the last value, the increment and
    /// the seed in sequence at the width of the type, followed by a flag byte that must be 0 for
    /// the last value to count. For int4, the last value is at 0, the increment at 4, the seed at 8
    /// and the flag at 12. An unhandled type code returns an entry with only ObjectId set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private IdentityColumnState Read(long objectId, byte type, byte[] data)
    {
      IdentityColumnState result = new IdentityColumnState();
      result.ObjectId = objectId;
      switch (type)
      {
        case 48:   // int1
          result.Seed = data[2];
          result.Increment = data[1];
          result.LastValue = data[0];
          result.HasLastValue = data[3] == 0;
          break;
        case 52:   // int2
          result.Seed = BitConverter.ToInt16(data, 4);
          result.Increment = BitConverter.ToInt16(data, 2);
          result.LastValue = BitConverter.ToInt16(data, 0);
          result.HasLastValue = data[6] == 0;
          break;
        case 56:   // int4
          result.Seed = BitConverter.ToInt32(data, 8);
          result.Increment = BitConverter.ToInt32(data, 4);
          result.LastValue = BitConverter.ToInt32(data, 0);
          result.HasLastValue = data[12] == 0;
          break;
        case 127:  // int8
          result.Seed = BitConverter.ToInt64(data, 16);
          result.Increment = BitConverter.ToInt64(data, 8);
          result.LastValue = BitConverter.ToInt64(data, 0);
          result.HasLastValue = data[24] == 0;
          break;
        // The decimal layout reads 32-bit values at offsets 4, 24 and 44, with the flag at 60. A
        // last value equal to the seed is reported as 0.
        case 106:  // decimal
          result.Seed = BitConverter.ToInt32(data, 44);
          result.Increment = BitConverter.ToInt32(data, 24);
          result.LastValue = BitConverter.ToInt32(data, 4);
          if (result.LastValue == result.Seed)
            result.LastValue = 0;
          result.HasLastValue = data[60] == 0;
          break;
      }
      return result;
    }
  }
}
