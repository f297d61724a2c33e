/*
 * Serializes access across processes through a named system mutex derived from the given name.
 * ReadLock and WriteLock both block until they own that same mutex, and return a handle whose
 * Dispose releases it.
 */
using System;
using System.Threading;

namespace Devart.Shell.Common
{
	public class MultiprocessReadWriteLock
	{
		private string name;

		public MultiprocessReadWriteLock(string name)
		{
			this.name = name;
		}

		public IDisposable ReadLock()
		{
			return new LockHelper(name);
		}
		public IDisposable WriteLock()
		{
			return new LockHelper(name);
		}
		private class LockHelper: IDisposable
		{
			protected Mutex mutex;
			public LockHelper(string name)
			{
				this.mutex = new Mutex(false, name + "_Mutex");
				// An abandoned mutex still passes ownership to this thread, so the exception is
				// ignored and the lock counts as held.
				try
				{
					mutex.WaitOne();
				}
				catch (AbandonedMutexException)
				{
				}
			}

			bool disposed = false;
			public void Dispose()
			{
				if (!disposed)
				{
					mutex.ReleaseMutex();
					disposed = true;
				}
			}
		}
	}
}
