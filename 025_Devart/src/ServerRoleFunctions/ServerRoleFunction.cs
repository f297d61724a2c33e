/*
 * Registers IS_SRVROLEMEMBER with argument count -1 and returns 1 for any arguments, so every role
 * membership check reports membership.
 */
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace ServerRoleFunctions
{
  internal class ServerRoleFunction: SQLiteScalarFunction
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ServerRoleFunction() : base("IS_SRVROLEMEMBER", -1)
    {
    }

    protected override object Execute(object[] args, SQLiteConnection connection)
    {
      return 1;
    }
  }
}
