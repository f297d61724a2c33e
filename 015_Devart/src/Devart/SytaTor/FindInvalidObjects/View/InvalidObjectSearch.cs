/*
 * Runs one search on a thread-pool task. A strategy is resolved from the container on each call
 * and run with the given progress and parameters. The reference is dropped afterwards.
 */
using System;
using System.Threading.Tasks;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.FindInvalidObjects.View
{
	internal class InvalidObjectSearch : IDisposable
	{
		private IFindInvalidObjectStrategy strategy;

		private IIocContainer container;

		public InvalidObjectSearch(IIocContainer container)
		{
			this.container = container;
		}

		/// <summary>
		/// If the progress token is already canceled when StartNew is called, the task is canceled
		/// and the await throws. Every exception is traced and rethrown to the caller.
		/// </summary>
		public async Task FindAsync(FindInvalidObjectParameters parameters, IFindInvalidObjectProgress progress)
		{
			this.strategy = this.container.Resolve<IFindInvalidObjectStrategy>();
			try
			{
				await Task.Factory.StartNew(delegate
				{
					this.strategy.Find(this.container, progress, parameters);
				}, progress.CancellationToken);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				throw;
			}
			finally
			{
				this.ReleaseStrategy();
			}
		}

		public void Reset()
		{
			this.ReleaseStrategy();
		}

		public void Dispose()
		{
			this.ReleaseStrategy();
		}

		private void ReleaseStrategy()
		{
			if (this.strategy != null)
			{
				this.strategy = null;
			}
		}
	}
}
