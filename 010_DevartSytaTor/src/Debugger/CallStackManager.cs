/*
 * Holds the debugger's call stack as a read-only copy plus the frame being inspected, and
 * announces changes through CallStackChanged and CurrentFrameChanged. Setting CallStack replaces
 * the copy and resets the current frame to the top frame, while setting CurrentFrame only moves
 * the selection. Load resolves IDebuggerService and hooks Resuming and BeforeTerminate, each of
 * which clears the stack and raises both events; Unload unhooks them and clears without events, so
 * Load must run before Unload. Fields are written under m_callStackLocker, and events fire after
 * the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;
using Devart.SytaTor;

namespace Devart.SytaTor.Debugger
{
	public class CallStackManager : ICallStackManager, IService
	{
		/// <summary>
		/// Set in Load and null until then.
		/// </summary>
		private IDebuggerService m_debug;
		private List<IStackFrame> m_callStackList;
		private IStackFrame m_currentFrame;
		/// <summary>
		/// Wraps m_callStackList so readers cannot modify it; both are replaced together, never
		/// edited in place.
		/// </summary>
		private ReadOnlyCollection<IStackFrame> m_callStack;
		private readonly object m_callStackLocker = new object();
		private readonly Dictionary<IDocument, List<ITextMarker>> _bpMarkers = new Dictionary<IDocument, List<ITextMarker>>();

		#region Constructors...

		public CallStackManager()
		{
		}

		#endregion
		#region Private routines...

		private void _SubscribeUnsubscribeDebugEvents(bool subscribe)
		{
			var documents = ServiceManager.Documents;
			var windows = ServiceManager.Windows;

			if (subscribe)
			{
				m_debug.Resuming += _OnDebuggerResuming;
				m_debug.BeforeTerminate += _OnDebuggerTerminating;
			}
			else
			{
				m_debug.Resuming -= _OnDebuggerResuming;
				m_debug.BeforeTerminate -= _OnDebuggerTerminating;
			}
		}

		private void _InvokeCallStackChanged()
		{
			EventUtils.Fire(m_callStackChanged, this);
		}

		private void _InvokeCurrentFrameChanged(IStackFrame oldFrame, IStackFrame newFrame)
		{
			EventUtils.Fire(m_currentFrameChanged, this, new FrameChangedEventArgs(oldFrame, newFrame));
		}

		private void _TerminateCallStack(bool raiseEvent)
		{
			// Captured before clearing so CurrentFrameChanged reports the old frame and null;
			// Unload passes false, so clearing there raises nothing.
			IStackFrame oldFrame = m_currentFrame;

			lock (m_callStackLocker)
			{
				m_callStackList = null;
				m_callStack = null;
				m_currentFrame = null;
			}

			if (raiseEvent)
			{
				_InvokeCallStackChanged();
				_InvokeCurrentFrameChanged(oldFrame, m_currentFrame);
			}
		}

		#endregion
		#region ICallStackManager Members

		public IList<IStackFrame> CallStack
		{
			get
			{
				return m_callStack;
			}
			// Copies value into a new list, so a null value throws ArgumentNullException before
			// any field changes. The first element becomes the current frame, or null for an empty
			// list. Both events fire on every set, even when the current frame object is
			// unchanged.
			set
			{
				IStackFrame oldFrame = m_currentFrame;

				lock (m_callStackLocker)
				{
					m_callStackList = new List<IStackFrame>(value);
					m_callStack = new ReadOnlyCollection<IStackFrame>(m_callStackList);
					m_currentFrame = (m_callStackList.Count > 0) ? m_callStackList[0] : null;
				}

				_InvokeCallStackChanged();
				_InvokeCurrentFrameChanged(oldFrame, m_currentFrame);
			}
		}

		public IStackFrame CurrentFrame
		{
			get
			{
				return m_currentFrame;
			}
			set
			{
				// Assigning the frame that is already current does nothing and raises no event.
				if (m_currentFrame == value)
				{
					return;
				}

				IStackFrame oldFrame = m_currentFrame;

				lock (m_callStackLocker)
				{
					m_currentFrame = value;
				}

				_InvokeCurrentFrameChanged(oldFrame, m_currentFrame);
			}
		}

		/// <summary>
		/// Updates the delegate field without a lock: Combine or Remove builds a new delegate,
		/// CompareExchange stores it only if the field still holds the value read, and otherwise
		/// the loop retries.
		/// </summary>
		public event EventHandler CallStackChanged
		{
			add
			{
				EventHandler handler = m_callStackChanged;
				EventHandler comparand;
				EventHandler newHandler;

				do
				{
					comparand = handler;
					newHandler = (EventHandler)System.Delegate.Combine(comparand, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_callStackChanged, newHandler, comparand);
				} while (handler != (object)comparand);

			}
			remove
			{
				EventHandler handler = m_callStackChanged;
				EventHandler comparand;
				EventHandler newHandler;

				do
				{
					comparand = handler;
					newHandler = (EventHandler)System.Delegate.Remove(comparand, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_callStackChanged, newHandler, comparand);
				} while (handler != (object)comparand);
			}
		}

		public event EventHandler<FrameChangedEventArgs> CurrentFrameChanged
		{
			add
			{
				EventHandler<FrameChangedEventArgs> handler = m_currentFrameChanged;
				EventHandler<FrameChangedEventArgs> comparand;
				EventHandler<FrameChangedEventArgs> newHandler;

				do
				{
					comparand = handler;
					newHandler = (EventHandler<FrameChangedEventArgs>)System.Delegate.Combine(comparand, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_currentFrameChanged, newHandler, comparand);
				} while (handler != (object)comparand);
			}
			remove
			{
				EventHandler<FrameChangedEventArgs> handler = m_currentFrameChanged;
				EventHandler<FrameChangedEventArgs> comparand;
				EventHandler<FrameChangedEventArgs> newHandler;

				do
				{
					comparand = handler;
					newHandler = (EventHandler<FrameChangedEventArgs>)System.Delegate.Remove(comparand, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_currentFrameChanged, newHandler, comparand);
				} while (handler != (object)comparand);
			}
		}

		#endregion
		#region IService Members

		public void Load()
		{
			m_debug = ServiceManager.GetService<IDebuggerService>();

			_SubscribeUnsubscribeDebugEvents(true);
		}

		public void Unload()
		{
			_SubscribeUnsubscribeDebugEvents(false);
			_TerminateCallStack(false);
		}

		#endregion
		#region Event handlers

		private void _OnDebuggerResuming(object sender, DebugEventArgs e)
		{
			// we don't know what we will stop at so we can just teminate current call stack
			_TerminateCallStack(true);
		}

		private void _OnDebuggerTerminating(object sender, EventArgs e)
		{
			_TerminateCallStack(true);
		}

		#endregion
		/// <summary>
		/// Backing fields for the two events, passed to EventUtils.Fire; null while nobody
		/// subscribes.
		/// </summary>
		EventHandler m_callStackChanged;
		EventHandler<FrameChangedEventArgs> m_currentFrameChanged;
	}
}
