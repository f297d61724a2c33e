/*
 * Scalar SQL function "Char" that turns an integer code into a one-character string, passes char
 * or string input through as text, and returns null for any other value.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace CharFunctions
{
  internal class CharFunction: SQLiteScalarFunction<object, string>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CharFunction() : base("Char")
    {
    }

    protected override string Execute(object value, SQLiteConnection connection)
    {
      if (value is long)
      {
        // The code is taken as a UTF-16 code unit, so 65 becomes "A".
        return ((Char)(long)value).ToString();
      }
      if (value is int)
      {
        return ((Char)(int)value).ToString();
      }
      if (value is char || value is string)
      {
        return value.ToString();
      }
      return null;
    }
  }
}
