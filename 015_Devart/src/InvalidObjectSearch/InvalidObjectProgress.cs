/*
 * Tracks a search split into named steps, with one TaskViewModel per item description and
 * currentIndex marking the step that receives updates. The public reporting calls (StartProgress,
 * SetMessage, CurrentValue and FinishProgress) never touch the tasks directly. Each passes a
 * stored delegate and its argument to ServiceManager.SyncInvoke.Invoke, and the private On*
 * handlers then change the task at currentIndex. Each step is expected to run StartProgress, then
 * messages and position updates, then FinishProgress, because only FinishProgress advances
 * currentIndex. Cancel triggers a CancellationTokenSource, which Dispose cancels and releases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.Repository;
using Devart.SytaTor.UI;
using Devart.Shell;
using ProgressUpdates;

namespace InvalidObjectSearch
{
    internal class InvalidObjectProgress : IFindInvalidObjectProgress, IProgress, IDisposable
    {
        /// <summary>
        /// At least one item is required: every handler reads tasks[currentIndex], which throws
        /// ArgumentOutOfRangeException on an empty list.
        /// </summary>
        private List<TaskViewModel> tasks;
        private int currentIndex;
        private int currentValue;
        private Action<string> startAction;
        private MethodInvoker finishAction;
        private Action<string> messageAction;
        private Action<Exception> errorAction;
        private Action<ProgressState> progressAction;
        private Image completedImage;
        private Image errorImage;
        private Image loadingImage;
        private CancellationTokenSource cancellationSource;
        private CancellationToken cancellationToken;
        private int maxValue;
        private int startValue;

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public InvalidObjectProgress(IEnumerable<string> items)
        {
            // The status images are fetched once here and reused for every task row.
            completedImage = ServiceManager.Images.GetImage(70);
            errorImage = ServiceManager.Images.GetImage(20);
            loadingImage = UiUtils.LoadingCircle;
            tasks = new List<TaskViewModel>(items.Count());
            foreach (string j in items)
                tasks.Add(new TaskViewModel { Description = j });
            // Handlers are bound to delegate fields once, so each reporting call can pass the same
            // delegate to SyncInvoke.Invoke along with its argument array.
            startAction = OnStart;
            finishAction = OnFinish;
            messageAction = OnMessage;
            errorAction = OnError;
            progressAction = OnProgressChanged;
            cancellationSource = new CancellationTokenSource();
            // The token is copied into a settable property. If a caller replaces it, Cancel still
            // signals the original source and not the new token.
            CancellationToken = cancellationSource.Token;
            // The default range is 0 to 100, since StartValue stays at zero unless it is set.
            MaxValue = 100;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The null check turns a second Dispose into a no-op. The first call cancels any
            // waiting work before releasing the source.
            if (cancellationSource != null)
            {
                Cancel();
                cancellationSource.Dispose();
                cancellationSource = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<TaskViewModel> GetTasks()
        {
            return tasks;
        }

        public CancellationToken CancellationToken
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return cancellationToken;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                cancellationToken = value;
            }
        }

        public int CurrentValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return currentValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only real changes are sent: setting 40 and then 40 again produces one update.
                if (currentValue != value)
                {
                    currentValue = value;
                    // The snapshot reads MaxValue and StartValue at the moment of the change.
                    // Changing MaxValue or StartValue alone sends nothing to the current task.
                    ProgressState obj = new ProgressState
                    {
                        Maximum = MaxValue,
                        Minimum = StartValue,
                        Position = currentValue
                    };
                    ServiceManager.SyncInvoke.Invoke(progressAction, new object[1] { obj });
                }
            }
        }

        public int MaxValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return maxValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                maxValue = value;
            }
        }

        public int StartValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return startValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                startValue = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            cancellationSource.Cancel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinishProgress()
        {
            ServiceManager.SyncInvoke.Invoke(finishAction, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMessage(string message)
        {
            ServiceManager.SyncInvoke.Invoke(messageAction, new object[1] { message });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMessage(string message, InvalidObjectModel invalidObject)
        {
            SetMessage(message);
            // The message goes through SyncInvoke first. The event is then raised directly on the
            // calling thread with the found object.
            InvalidObjectFound?.Invoke(this, new EventArgs<InvalidObjectModel>(invalidObject));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMessage(Exception message)
        {
            ServiceManager.SyncInvoke.Invoke(errorAction, new object[1] { message });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartProgress(string description)
        {
            ServiceManager.SyncInvoke.Invoke(startAction, new object[1] { description });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStart(string description)
        {
            TaskViewModel obj = tasks[currentIndex];
            obj.Status = TaskState.InProgress;
            // Starting a step resets its position to 0 and shows the loading image beside the
            // given description.
            obj.Position = 0;
            obj.Image = loadingImage;
            obj.ProgressDescription = description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFinish()
        {
            TaskViewModel obj = tasks[currentIndex];
            // Finishing fills the bar to the task's own Maximum. A step already marked Error keeps
            // its error text and image.
            obj.Position = obj.Maximum;
            if (obj.Status != TaskState.Error)
            {
                obj.ProgressDescription = string.Empty;
                obj.Status = TaskState.Completed;
                obj.Image = completedImage;
            }
            // The index stops at the last task. With three tasks, finishes move it from 0 to 1 to
            // 2, and a further finish leaves it at 2, so later updates keep landing on the last
            // task.
            if (currentIndex < tasks.Count - 1)
                currentIndex++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMessage(string description)
        {
            tasks[currentIndex].ProgressDescription = description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnError(Exception exception)
        {
            TaskViewModel obj = tasks[currentIndex];
            // An error replaces the step's description with the exception message. OnFinish later
            // keeps this state instead of marking the step completed.
            obj.ProgressDescription = exception.Message;
            obj.Status = TaskState.Error;
            obj.Image = errorImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProgressChanged(ProgressState state)
        {
            // The whole range is copied from the snapshot, so the bar uses the minimum and maximum
            // in effect when CurrentValue last changed.
            TaskViewModel obj = tasks[currentIndex];
            obj.Maximum = state.Maximum;
            obj.Minimum = state.Minimum;
            obj.Position = state.Position;
        }

        /// <summary>
        /// Raised from SetMessage(string, InvalidObjectModel) for each reported object, with the
        /// model as the argument value.
        /// </summary>
        public event EventHandler<EventArgs<InvalidObjectModel>> InvalidObjectFound;
    }
}
