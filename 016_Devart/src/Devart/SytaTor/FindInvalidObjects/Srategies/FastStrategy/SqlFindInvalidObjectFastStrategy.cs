/*
 * Runs the invalid-object search database by database, wrapping each in start and finish progress
 * calls and stopping when cancellation is requested.
 */
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy
{
    public class SqlFindInvalidObjectFastStrategy : IFindInvalidObjectStrategy
    {
        public void Find(IIocContainer container, IFindInvalidObjectProgress progress, FindInvalidObjectParameters parameters)
        {
            // A single searcher instance serves every database, and its Search resets its own
            // stage counter on each call.
            var searcher = container.Resolve<IInvalidObjectsSearcher>();
            foreach (var databaseName in parameters.Databases)
            {
                // StartProgress runs before the cancellation check, so on cancel the database just
                // started gets no FinishProgress.
                progress.StartProgress(databaseName);
                if (progress.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                searcher.Search(databaseName, parameters, progress);
                progress.FinishProgress();
            }
        }
    }
}
