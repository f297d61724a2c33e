/*
 * Drives a task list shown as search progress, with one TaskViewModel per name given to the
 * constructor. A single index moves through the tasks. StartProgress marks the current task as
 * running; messages, errors and value changes update it; FinishProgress completes it and moves to
 * the next. Public members pass each update to a private handler through
 * ServiceManager.SyncInvoke. SetMessage with a model also raises InvalidObjectFound directly.
 * Dispose cancels the token and releases its source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Devart.SytaTor.Controls;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.UI;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects
{
	internal class ProgressController : IFindInvalidObjectProgress
	{
		/// <summary>
		/// Indexes into ServiceManager.Images for the finished and failed task images.
		/// </summary>
		private const int GoodStateImageIndex = 70;
		private const int ErrorStateImageIndex = 20;

		private readonly Image _successImage;
		private readonly Image _failedImage;
		private readonly Image _animatedImage;
		private readonly List<TaskViewModel> _tasks;

		/// <summary>
		/// Index of the task every handler updates; it starts at 0, and only FinishTask advances
		/// it, never past the last task.
		/// </summary>
		private Int32 _index;
		private Int32 _currentValue;

		/// <summary>
		/// Handlers are stored once as delegates, so each SyncInvoke call passes a ready delegate
		/// with its argument array.
		/// </summary>
		private readonly Action<string> _notifyProgressStart;
		private readonly MethodInvoker _notifyProgressFinished;
		private readonly Action<string> _notifyMessage;
		private readonly Action<Exception> _notifyException;
		private readonly Action<ValuesData> _notifyProgress;

		private CancellationTokenSource _cancellationTokenSource;

		public ProgressController(IEnumerable<string> objects)
		{
			_successImage = ServiceManager.Images.GetImage(GoodStateImageIndex);
			_failedImage = ServiceManager.Images.GetImage(ErrorStateImageIndex);
			_animatedImage = UiUtils.LoadingCircle;

			// The objects sequence is enumerated twice, once to size the list and once to fill it.
			_tasks = new List<TaskViewModel>(objects.Count());
			foreach (var @object in objects)
			{
				_tasks.Add(new TaskViewModel { Description = @object });
			}

			_notifyProgressStart = StartTask;
			_notifyProgressFinished = FinishTask;
			_notifyMessage = SetTaskMessage;
			_notifyException = SetTaskError;
			_notifyProgress = SetTaskProgress;

			_cancellationTokenSource = new CancellationTokenSource();
			CancellationToken = _cancellationTokenSource.Token;
			// The default range runs from StartValue 0 to 100 unless a caller changes MaxValue.
			MaxValue = 100;
		}

		public void Dispose()
		{
			if (_cancellationTokenSource != null)
			{
				// Cancel runs before the source is disposed and nulled, so a second Dispose call
				// does nothing.
				Cancel();
				_cancellationTokenSource.Dispose();
				_cancellationTokenSource = null;
			}
		}

		#region Exposed interfaces

		public IEnumerable<TaskViewModel> Tasks => _tasks;

		#endregion

		#region IFindInvalidObjectProgress Members

		public CancellationToken CancellationToken { get; set; }

		public int CurrentValue
		{
			get { return _currentValue; }
			set
			{
				// Unchanged values are skipped; setting 40 twice sends one update.
				if (_currentValue != value)
				{
					_currentValue = value;

					// MaxValue and StartValue are captured now, so changes to them reach the task
					// only on the next change of CurrentValue.
					var valuesData = new ValuesData
					{
						Maximum = MaxValue,
						Minimum = StartValue,
						CurrentValue = _currentValue
					};

					ServiceManager.SyncInvoke.Invoke(_notifyProgress, new object[] { valuesData });
				}
			}
		}

		public int MaxValue { get; set; }

		public int StartValue { get; set; }

		public void Cancel()
		{
			_cancellationTokenSource.Cancel();
		}

		public void FinishProgress()
		{
			ServiceManager.SyncInvoke.Invoke(_notifyProgressFinished, null);
		}

		public void SetMessage(string message)
		{
			ServiceManager.SyncInvoke.Invoke(_notifyMessage, new object[] { message });
		}

		public void SetMessage(string message, InvalidObjectModel result)
		{
			SetMessage(message);
			// The event is raised on the caller's thread, not through SyncInvoke, and is skipped
			// when there are no subscribers.
			InvalidObjectFound?.Invoke(this, new EventArgs<InvalidObjectModel>(result));
		}

		public void SetMessage(Exception exception)
		{
			ServiceManager.SyncInvoke.Invoke(_notifyException, new object[] { exception });
		}

		public void StartProgress(string message)
		{
			ServiceManager.SyncInvoke.Invoke(_notifyProgressStart, new object[] { message });
		}

		#endregion

		private void StartTask(string message)
		{
			var task = _tasks[_index];
			task.Status = TaskState.InProgress;
			task.Position = 0;
			task.Image = _animatedImage;
			task.ProgressDescription = message;
		}

		private void FinishTask()
		{
			var task = _tasks[_index];
			// The bar is filled even for a failed task. Only a task not in Error gets Complete,
			// cleared text and the success image, so an error message stays visible.
			task.Position = task.Maximum;
			if (task.Status != TaskState.Error)
			{
				task.ProgressDescription = string.Empty;
				task.Status = TaskState.Complete;
				task.Image = _successImage;
			}
			// The index never moves past the last task; with 3 tasks it stays at 2 after the third
			// FinishTask, so later calls keep updating that task.
			if (_index < _tasks.Count - 1)
			{
				_index++;
			}
		}

		private void SetTaskMessage(string message)
		{
			_tasks[_index].ProgressDescription = message;
		}

		private void SetTaskError(Exception exception)
		{
			var task = _tasks[_index];
			// The task shows the exception text and the failed image, and FinishTask later keeps
			// this state.
			task.ProgressDescription = exception.Message;
			task.Status = TaskState.Error;
			task.Image = _failedImage;
		}

		private void SetTaskProgress(ValuesData values)
		{
			var task = _tasks[_index];
			task.Maximum = values.Maximum;
			task.Minimum = values.Minimum;
			task.Position = values.CurrentValue;
		}

		/// <summary>
		/// Bundles the three values into one argument for the SyncInvoke call.
		/// </summary>
		private struct ValuesData
		{
			public int CurrentValue;
			public int Maximum;
			public int Minimum;
		}

		public event EventHandler<EventArgs<InvalidObjectModel>> InvalidObjectFound;
	}
}
