/*
 * Fans the shell's script-execution events out to registered listeners. The constructor subscribes
 * to BeforeScriptExecuteEvent and QueryExecutedEvent, each event goes to every listener in
 * registration order, and Dispose unsubscribes both handlers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.ExecutionListener
{
	class ExecutionListenerService : IExecutionListenerService, IDisposable
	{
		/// <summary>
		/// Filled only by RegistrateListener; nothing removes entries, and Dispose leaves them in
		/// place.
		/// </summary>
		private List<IExecutionListener> _listeners;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public ExecutionListenerService()
		{
			_listeners = new List<IExecutionListener>(3);
			ServiceManager.Events.GetEvent<QueryExecutedEvent>().Subscribe(OnQueryExecuted);
			ServiceManager.Events.GetEvent<BeforeScriptExecuteEvent>().Subscribe(OnBeforeScriptExecute);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			ServiceManager.Events.GetEvent<BeforeScriptExecuteEvent>().Unsubscribe(OnBeforeScriptExecute);
			ServiceManager.Events.GetEvent<QueryExecutedEvent>().Unsubscribe(OnQueryExecuted);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void OnBeforeScriptExecute(BeforeScriptExecuteEventArgs e)
		{
			// A listener that throws stops the loop, so later listeners miss that event and the
			// exception reaches the event publisher.
			foreach (IExecutionListener listener in _listeners)
			{
				listener.BeforeExecution(e);
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void OnQueryExecuted(QueryExecutedEventArgs e)
		{
			foreach (IExecutionListener listener in _listeners)
			{
				listener.AfterExecution(e);
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void RegistrateListener(IExecutionListener listener)
		{
			// Null is rejected here, so the loops never meet a null entry.
			Guard.ArgumentNotNull(listener, "listener");

			_listeners.Add(listener);
		}
	}
}
