/*
 * Base for stored procedure summary controllers, adding nothing to object behavior.
 */
namespace Devart.SytaTor.SummaryControllers
{
  public abstract class DbStoredProcedureSummaryController : DbObjectSummaryController
  {
    public DbStoredProcedureSummaryController() { }
  }
}
