/*
 * Drives the progress UI for the invalid-object search. It owns a ProgressControl, a bound list of
 * task rows and the current InvalidObjectProgress, and asks its host to show or hide the control.
 * BeginProgress clears earlier rows and creates a progress object for the given items. It copies
 * that object's tasks into the bound list and returns the progress to the caller for reporting.
 * EndProgress closes the view unless a task failed; in that case the OK button appears and
 * clicking it closes the view. Objects the progress reports as found are forwarded to the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;
using InvalidObjectSearch;
using JhMJNYA0qAlZT8pXYeh;
using yx33U3AKXTYU0rweUD8;

namespace ProgressPresenters
{
    internal class ProgressPresenter : PresenterBase, IProgressControlPresenter, IDisposable
    {
        /// <summary>
        /// Exposed as DataSource for the control. It is cleared whenever the view closes or a new
        /// run begins.
        /// </summary>
        private BindingList<TaskViewModel> tasks;
        private InvalidObjectProgress progress;
        private ProgressHost host;
        private ProgressControl progressControl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProgressPresenter(ProgressHost pp)
        {
            host = pp;
            tasks = new BindingList<TaskViewModel>();
            SetProgressControl(new ProgressControl());
            // The control gets a back-reference to this presenter, and its OK button is routed to
            // CloseProgress.
            GetProgressControl().Presenter = this;
            GetProgressControl().OkClick += OnOkClick;
        }

        public BindingList<TaskViewModel> DataSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tasks;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProgressControl GetProgressControl()
        {
            return progressControl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetProgressControl(ProgressControl control)
        {
            progressControl = control;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsHostActive()
        {
            return host.iridHscjWh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCancellationRequested()
        {
            // Before BeginProgress, or after the progress has been released, no cancellation is
            // reported.
            if (progress == null)
                return false;
            return progress.CancellationToken.IsCancellationRequested;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Disposal first cancels a running search, or closes the view when nothing is running.
            // It then disposes the control and drops the progress.
            Cancel();
            if (GetProgressControl() != null)
            {
                GetProgressControl().Dispose();
                SetProgressControl(null);
            }
            ReleaseProgress();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            // A task still InProgress means work is running. In that case the Cancel button is
            // disabled so it cannot be pressed again, the token is signalled and the view stays
            // open. With nothing running, Cancel just closes the view.
            if (tasks.Any((TaskViewModel i) => i.Status == TaskState.InProgress))
            {
                GetProgressControl().CancelEnabled = false;
                progress?.Cancel();
            }
            else
            {
                CloseProgress();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideControl()
        {
            if (GetProgressControl().Parent != null)
                GetProgressControl().Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Skip()
        {
            // Skipping single tasks is not supported, and the call always throws.
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IFindInvalidObjectProgress BeginProgress(IEnumerable<string> items)
        {
            GetProgressControl().CancelEnabled = true;
            GetProgressControl().Title = FindInvalidObjectsSR.FindInvalidObjectsProgressTitle;
            // BeginUpdate and EndUpdate bracket the list changes. The finally block ends the
            // update even if creating the progress throws.
            GetProgressControl().BeginUpdate();
            try
            {
                tasks.Clear();
                progress = new InvalidObjectProgress(items);
                // The presenter subscribes to found objects here and unsubscribes in
                // ReleaseProgress.
                progress.InvalidObjectFound += OnInvalidObjectFound;
                for (int j = 0; j < progress.GetTasks().Count(); j++)
                    tasks.Add(progress.GetTasks().ElementAt(j));
            }
            finally
            {
                GetProgressControl().EndUpdate();
            }
            // The control is shown only after its rows are filled.
            host.ShowProgress(GetProgressControl());
            return progress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndProgress()
        {
            // Example: with three tasks and one in Error, the view stays open with OK visible.
            // With no errors it closes at once.
            if (!HasErrors())
            {
                CloseProgress();
                return;
            }
            GetProgressControl().SetOkVisible();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseProgress()
        {
            GetProgressControl().BeginUpdate();
            try
            {
                tasks.Clear();
                // Releasing the progress unsubscribes first, so found objects stop reaching the
                // host, and then disposes it, which cancels its token.
                ReleaseProgress();
                host.HideProgress();
            }
            finally
            {
                GetProgressControl().EndUpdate();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseProgress()
        {
            if (progress != null)
            {
                progress.InvalidObjectFound -= OnInvalidObjectFound;
                progress.Dispose();
                progress = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasErrors()
        {
            foreach (TaskViewModel item in tasks)
            {
                if (item.Status == TaskState.Error)
                    return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInvalidObjectFound(object sender, EventArgs<InvalidObjectModel> e)
        {
            host.o37doZLPeB(e.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOkClick(object sender, EventArgs e)
        {
            CloseProgress();
        }
    }
}
