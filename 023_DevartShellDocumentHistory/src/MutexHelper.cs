namespace Devart.Shell.DocumentHistory
{
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// Specifies a mutex helper.
	/// </summary>
	internal class MutexHelper
	{
		private static IDictionary<string, Mutex> mutexes = new ConcurrentDictionary<string, Mutex>();

		public static void Create(string name)
		{
			// The mutex is created with initial ownership by this thread. Add throws if the name
			// is already in the dictionary.
			mutexes.Add(name, new Mutex(true, name));
		}

		public static void Dispose(string name)
		{
			Mutex mutex;
			if (mutexes.TryGetValue(name, out mutex))
			{
				mutexes.Remove(name);
				// Released before it is closed: a named mutex still owned by its thread stays open under that
				// name on some systems, and the session would look lent to every later caller.
				mutex.ReleaseMutex();
				mutex.Dispose();
			}			
		}

		public static bool IsCreated(string name)
		{
			// Names created by this process answer without a system lookup; otherwise a mutex open
			// in any process also counts.
			if (mutexes.ContainsKey(name))
				return true;

			Mutex mutex;
			if (Mutex.TryOpenExisting(name, out mutex))
			{
				mutex.Dispose();
				return true;
			}

			return false;
		}

		public static bool IsOwnedByCurrentProcess(string name)
		{
			return mutexes.ContainsKey(name);
		}
	}
}
