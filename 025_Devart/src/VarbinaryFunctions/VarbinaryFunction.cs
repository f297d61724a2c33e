/*
 * Implements ToVarbinary by returning the argument when it is already a byte array and null for
 * any other value. No conversion is attempted.
 */
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace VarbinaryFunctions
{
  internal class VarbinaryFunction: SQLiteScalarFunction<object, byte[]>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public VarbinaryFunction() : base("ToVarbinary")
    {
    }

    protected override byte[] Execute(object value, SQLiteConnection connection)
    {
      return value as byte[];
    }
  }
}
