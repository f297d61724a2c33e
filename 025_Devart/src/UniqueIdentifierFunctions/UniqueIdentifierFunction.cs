/*
 * Implements ToUniqueidentifier. A Guid value is returned unchanged, a 16-byte array is turned
 * into a Guid with the Guid(byte[]) constructor, and any other value, including arrays of other
 * lengths, returns null.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace UniqueIdentifierFunctions
{
  internal class UniqueIdentifierFunction: SQLiteScalarFunction<object, Guid?>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public UniqueIdentifierFunction() : base("ToUniqueidentifier")
    {
    }

    protected override Guid? Execute(object value, SQLiteConnection connection)
    {
      if (value is Guid)
      {
        return (Guid)value;
      }
      if (value is byte[])
      {
        byte[] bytes = (byte[])value;
        if (bytes.Length == 16)
        {
          return new Guid(bytes);
        }
      }
      return null;
    }
  }
}
