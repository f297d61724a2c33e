/*
 * Maps the three database collection types to the collection summary controller, at most once per
 * summary window service.
 */
using Devart.Shell;

using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.SummaryControllers
{
  public static class DbSummaryControllersRegistrator
  {
    public static void RegisterSummaryControllers(ISummaryWindowService summaryWindowService)
    {
      // A controller for DbObjectCollection is taken to mean all three are registered, so repeat
      // calls register nothing twice.
      bool isDbObjectRegistered = summaryWindowService.GetController(typeof(DbObjectCollection)) != null;
      if (!isDbObjectRegistered)
      {
        summaryWindowService.RegisterController(typeof(DbObjectCollection), typeof(DbCollectionSummaryController));
        summaryWindowService.RegisterController(typeof(DbObjectExtendedCollection), typeof(DbCollectionSummaryController));
        summaryWindowService.RegisterController(typeof(DbIndexCollection), typeof(DbCollectionSummaryController));
      }
    }
  }
}
