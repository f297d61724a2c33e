/*
 * Implements object_definition, which returns the stored definition text of an object. The number
 * of arguments decides the lookup. One argument looks up by object id. Two add a sub-object id.
 * Three add a class id, which must be 7 or 9, and restrict rows to valclass 66. Each form has its
 * own command, built on the first call and only rebound afterwards, and all three use
 * ReadDefinition to turn the row into text.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Text;
using Devart.Data.SQLite;

namespace ObjectDefinitionFunctions
{
  internal class ObjectDefinitionFunction: SQLiteScalarFunction
  {
    /// <summary>
    /// Execute handles 1, 2 or 3 arguments; any other count returns DBNull.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ObjectDefinitionFunction(int argumentCount) : base("object_definition", argumentCount)
    {
    }

    protected override object Execute(object[] args, SQLiteConnection connection)
    {
      // A single null id falls through every branch to the final DBNull return.
      if (args.Length == 1 && args[0] != null)
      {
        long objectId = (long)args[0];
        if (objectCommand == null)
        {
          objectCommand = connection.CreateCommand();
          objectCommand.CommandText = @"
            select
              v.imageval, v.value,
              o.status
            from
              sys.SysObjValues as v
            join
              sys.sysschobjs o on o.id = v.objid
            where
              v.objid = @objectId";
          // Parameters are added only when the command is first built. Later calls overwrite them
          // by position, so the order in which they are added must match the indexes used in the
          // else branches.
          objectCommand.Parameters.AddWithValue("objectId", objectId);
        }
        else
        {
          objectCommand.Parameters[0].Value = objectId;
        }
        return ReadDefinition(objectCommand);
      }
      else if (args.Length == 3)
      {
        long objectId = (long)args[0];
        long subObjectId = (long)args[1];
        long classId = (long)args[2];
        // A class id other than 7 or 9 throws ArgumentException instead of returning null.
        if (classId != 7 && classId != 9)
        {
          throw new ArgumentException("Unsupported parameter value",
                                            "classId");
        }
        if (filterCommand == null)
        {
          filterCommand = connection.CreateCommand();
          filterCommand.CommandText = @"
             select
               v.imageval, v.value,
              o.status
            from
              sys.SysObjValues as v
            join
              sys.sysschobjs o on o.id = v.objid
            where  -- 66 is the index filter class constant
               v.objid = @objectId and v.subobjid = @subObjId and v.valclass = 66";
          filterCommand.Parameters.AddWithValue("objectId", objectId);
          filterCommand.Parameters.AddWithValue("subObjId", subObjectId);
        }
        else
        {
          filterCommand.Parameters[0].Value = objectId;
          filterCommand.Parameters[1].Value = subObjectId;
        }
        return ReadDefinition(filterCommand);
      }
      else if (args.Length == 2)
      {
        long objectId = (long)args[0];
        long subObjectId = (long)args[1];
        if (subObjectCommand == null)
        {
          subObjectCommand = connection.CreateCommand();
          subObjectCommand.CommandText = @"
             select
               v.imageval, v.value,
               o.status
             from
               sys.SysObjValues as v
             join
               sys.sysschobjs o on o.id = v.objid
             where
               v.objid = @objectId and v.subobjid = @subObjId";
          subObjectCommand.Parameters.AddWithValue("objectId", objectId);
          subObjectCommand.Parameters.AddWithValue("subObjId", subObjectId);
        }
        else
        {
          subObjectCommand.Parameters[0].Value = objectId;
          subObjectCommand.Parameters[1].Value = subObjectId;
        }
        return ReadDefinition(subObjectCommand);
      }
      return DBNull.Value;
    }

    /// <summary>
    /// Disposes whichever of the three commands were built and clears the fields, so a later
    /// Execute would build them again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      if (objectCommand != null) objectCommand.Dispose();
      if (filterCommand != null) filterCommand.Dispose();
      if (subObjectCommand != null) subObjectCommand.Dispose();
      objectCommand = null;
      filterCommand = null;
      subObjectCommand = null;
      base.Dispose(disposing);
    }

    private SQLiteCommand objectCommand;
    private SQLiteCommand filterCommand;
    private SQLiteCommand subObjectCommand;

    /// <summary>
    /// Reads at most one row. If bit 65536 of status is set, the result is DBNull. Otherwise
    /// imageval is decoded as UTF-16 when value reads "0" and with Encoding.Default for any other
    /// value. A missing row or a null imageval also gives DBNull.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private object ReadDefinition(SQLiteCommand command)
    {
      using (SQLiteDataReader reader =
                             command.ExecuteReader(CommandBehavior.SingleRow))
      {
        if (reader.Read())
        {
          if ((reader.GetInt32(2) & 65536) != 0)
          {
            return DBNull.Value;
          }
          if (reader[0] != DBNull.Value)
          {
            if (reader[1].ToString() == "0")
            {
              return Encoding.Unicode.GetString((byte[])reader[0]);
            }
            else
            {
              return Encoding.Default.GetString(
                              (byte[])reader[0]);
            }
          }
        }
        return DBNull.Value;
      }
    }
  }
}
