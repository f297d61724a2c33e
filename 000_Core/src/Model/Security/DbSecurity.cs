using System.Collections;

namespace Devart.SytaTor.Security
{
  /// <summary>The principals of a database's security (users; the provider's class adds its roles).</summary>
  public abstract class DbSecurity
  {
    public DbPrincipalCollection Users { get; } = new DbPrincipalCollection();
  }

  /// <summary>Database principals (users, roles) of the model.</summary>
  public class DbPrincipalCollection : CollectionBase
  {
    public IDbObject this[int index] => (IDbObject)List[index];

    public int Add(IDbObject principal)
    {
      return List.Add(principal);
    }
  }
}
