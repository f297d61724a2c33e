/*
 * Reuses the IdentitySeedFunction query under the SQL name IDENT_INCR, asking IdentityProperty for
 * IncrementValue instead of SeedValue.
 */
using System.Runtime.CompilerServices;

namespace IdentityIncrementFunctions
{
  internal class IdentityIncrementFunction: IdentitySeedFunctions.IdentitySeedFunction
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IdentityIncrementFunction() : base("IDENT_INCR", "IncrementValue")
    {
    }
  }
}
