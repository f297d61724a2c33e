/*
 * Server versions as ascending integers; a default-initialized value is Unknown.
 */
namespace Devart.SqlBackupReader
{
  public enum SqlServerVersion
  {
    Unknown = 0,
    SqlServer2000 = 1,
    SqlServer2005 = 2,
    SqlServer2008 = 3,
    SqlServer2012 = 4,
    SqlServer2014 = 5,
    SqlServer2016 = 6,
    SqlServerVNext = 7,
  }
}
