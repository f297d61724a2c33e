/*
 * Searches one database for invalid objects by running four invalidators in a fixed order into a
 * shared result list. Their progress reports are scaled into one overall percentage for the
 * caller's progress object. Afterwards, results without errors are disposed and each remaining
 * result gets an object model from the connection's model creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators;
using Devart.SytaTor.Repository;
using Devart.Shell;
using Devart.Shell.Commands;

namespace Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy
{
    public class SqlInvalidObjectsSearcher : IInvalidObjectsSearcher
    {
        /// <summary>
        /// Counts finished invalidators. It is reset on each Search and read by the progress
        /// handler to pick the current slice.
        /// </summary>
        private int stage;
        private readonly IIocContainer container;

        public SqlInvalidObjectsSearcher(IIocContainer container)
        {
            this.container = container;
        }

        public void Search(string databaseName, FindInvalidObjectParameters parameters, IFindInvalidObjectProgress progress)
        {
            stage = 0;
            var list = this.GetInvalidators();
            IDbObjectModelCreator creator = container.Resolve<IDbObjectModelCreator>(parameters.ConnectionSupport);

            InvalidObjectProgressReporter brookHandler = new InvalidObjectProgressReporter();
            brookHandler.ProgressChanged += (o, e) =>
                {
                    // A cancellation request raises OperationCanceledException from inside the
                    // invalidator's own progress report.
                    progress.CancellationToken.ThrowIfCancellationRequested();
                    // Each invalidator gets an equal integer slice. With four invalidators the
                    // slice is 25, and stage 2 at 40% gives 25*2 + 40*25/100 = 60. With three
                    // invalidators the slice is 33, so the total peaks at 99.
                    int overallStages = 100 / list.Count;
                    var progressValue = overallStages * this.stage + (int)e.Progress * overallStages / 100;
                    if (progressValue > 100)
                    {
                        progressValue = 100;
                    }

                    progress.CurrentValue = progressValue;
                    // The step message is set only when the report carries a result model.
                    if (e.Data != null)
                    {
                        progress.SetMessage(e.ProgressStep, (InvalidObjectModel)e.Data);
                    }
                };

            List<InvalidObjectModel> results = new List<InvalidObjectModel>();
            foreach (var invalidator in list)
            {
                // Cancellation is also checked before each invalidator starts.
                progress.CancellationToken.ThrowIfCancellationRequested();
                progress.SetMessage(string.Format(invalidator.GetFriendlyName()));
                try
                {
                    invalidator.Search(progress.CancellationToken, databaseName, parameters, results, brookHandler);
                    stage++;
                }
                catch (Exception ex)
                {
                    brookHandler.Report(new InvalidObjectProgressEventArgs(100, string.Empty, null));
                    progress.SetMessage(ex.InnerException ?? ex);
                    return;
                }
            }

            // Results that collected no errors are disposed but stay in the local list; the others
            // receive their object model.
            foreach (var result in results)
            {

                if (result.Errors.Count <= 0)
                {
                    result.Dispose();
                    continue;
                }

                result.DbObjectModel = creator.GetDbObjectModel(result.FullNameParts, result.Type);
            }
        }

        /// <summary>
        /// The order of this list fixes which progress slice each invalidator fills.
        /// </summary>
        private List<IInvalidObjectsInvalidator> GetInvalidators()
        {
            return new List<IInvalidObjectsInvalidator>
            {
                new PrimarySearcher(container),
                new SynonymSearcher(container),
                new ParametersSearcher(container),
                new IndexesSearcher(container)
            };
        }
    }
}
