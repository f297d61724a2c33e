/*
 * Runs the copy of every item in a model, with a configurable number of copies at a time, and
 * reports each item's status through a progress reporter. CopyAsync first marks every item
 * NotStarted, then starts items in list order as semaphore slots free up; each item runs
 * CopyDatabase, which reports InProgress, percent updates and then Completed, Cancelled or Failed.
 * One DatabaseCopier and one cancellation token are shared by all items of a run, and Abort
 * cancels that token.
 */
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Devart.SytaTor.SchemaTools.CopyDatabase.Automation
{
    internal class CopyDatabasesAutomationEngine
    {
        public CopyDatabasesAutomationEngine(CopyDatabasesProgressReporter progressReporter, IExport context)
        {
            ProgressReporter = progressReporter;
            this.context = context;
        }
        private IExport context;

        private CopyDatabasesProgressReporter progressReporter;

        private CopyDatabasesProgressReporter ProgressReporter
        {
            get { return this.progressReporter; }
            set { this.progressReporter = value; }
        }

        public async Task CopyAsync(CopyDatabasesAutomationModel model)
        {
            // A new source for each run; Abort cancels the one created by the latest CopyAsync
            // call.
            cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            // Resets every item before any copy starts, so rows from an earlier run clear their
            // time and errors.
            model.Items.ForEach(
                delegate (CopyDatabaseItemModel itemModel)
                {
                    ProgressReporter.OnProgress(itemModel, new CopyDatabaseProgressInfo(CopyDatabaseStatus.NotStarted, 0));
                });

            // One copier is built from the model's options and both connections, then shared by
            // every item.
            DatabaseCopier engine = new DatabaseCopier(model.Options.GetSchemaExportOptions(), model.SourceConnection, model.TargetConnection);
            // Moves the scheduling loop off the caller's thread, so waiting for semaphore slots
            // does not block it.
            await Task.Run(
                async delegate
                {
                    List<Task> tasks = new List<Task>();
                    // Allows MaxParallelCopying copies at once; it must be at least 1 for any item
                    // to start.
                    SemaphoreSlim semaphore = new SemaphoreSlim(model.Options.MaxParallelCopying);
                    foreach (CopyDatabaseItemModel item in model.Items)
                    {
                        // Once Abort is called, no further items start and CopyAsync ends with
                        // OperationCanceledException, while copies already running get the same
                        // token.
                        cancellationToken.ThrowIfCancellationRequested(); ;
                        // Waits for a free slot, so with a limit of 2 the third item starts only
                        // after one of the first two finishes.
                        await semaphore.WaitAsync();
                        tasks.Add(
                            Task.Run(
                                async delegate
                                {
                                    try
                                    {
                                        await CopyDatabase(item, engine, cancellationToken);
                                    }
                                    finally
                                    {
                                        // Runs on success, failure or cancellation, so a failed
                                        // copy still frees its slot for the next item.
                                        semaphore.Release();
                                    }
                                },
                            cancellationToken));
                    }

                    // The loop does not check finished tasks, so one failure does not stop later
                    // items; its exception surfaces only here, after all tasks end.
                    await Task.WhenAll(tasks);
                },
            cancellationToken);
        }
        private async Task CopyDatabase(CopyDatabaseItemModel copyDatabaseItemModel, DatabaseCopier copyDatabaseEngine, CancellationToken cancellationToken)
        {
            // Reporting InProgress at 0 is what starts the elapsed-time count in the item's view
            // model.
            ProgressReporter.OnProgress(copyDatabaseItemModel, new CopyDatabaseProgressInfo(CopyDatabaseStatus.InProgress, 0));
            try
            {
                // This Progress is created on a pool thread with no synchronization context, so
                // its callback runs on the thread pool, not the UI thread.
                await copyDatabaseEngine.ExecuteAsync(cancellationToken, new Progress<int>(
                    (percent) =>
                    {
                        ProgressReporter.OnProgress(copyDatabaseItemModel, new CopyDatabaseProgressInfo(CopyDatabaseStatus.InProgress, percent));
                    }), this.context, copyDatabaseItemModel);

                // Reported only after ExecuteAsync returns without throwing.
                ProgressReporter.OnProgress(copyDatabaseItemModel, new CopyDatabaseProgressInfo(CopyDatabaseStatus.Completed, 100));
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Only cancellation through this run's token counts as Cancelled; an
                // OperationCanceledException from another source falls through to Failed below.
                ProgressReporter.OnProgress(copyDatabaseItemModel, new CopyDatabaseProgressInfo(CopyDatabaseStatus.Cancelled, 0));
                throw;
            }
            catch (Exception)
            {
                // The exception is rethrown after reporting so Task.WhenAll in CopyAsync sees it.
                ProgressReporter.OnProgress(copyDatabaseItemModel, new CopyDatabaseProgressInfo(CopyDatabaseStatus.Failed, 0));
                throw;
            }
        }

        public void Abort()
        {
            // Signals the shared token; how fast running copies stop depends on the copier
            // honoring it.
            this.cancellationTokenSource.Cancel();
        }

        private CancellationTokenSource cancellationTokenSource;
    }
}
