/*
 * Registers Has_Access with argument count -1 and returns 1 for every call, without reading the
 * arguments or the connection.
 */
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace HasAccessFunctions
{
  internal class HasAccessFunction:SQLiteScalarFunction
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HasAccessFunction() : base("Has_Access", -1)
    {
    }

    protected override object Execute(object[] args, SQLiteConnection connection)
    {
      return 1;
    }
  }
}
