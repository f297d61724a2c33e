/*
 * Holds fixed facts about a snapshot: the server and database it came from, when it was taken, its
 * format version and an optional category. All values are set once by the constructor.
 */
using System;

namespace Devart.SytaTor.Snapshot
{
	public class SnapshotInfo : ISnapshotInfo
	{
		public SnapshotInfo(string serverName, string serverVersion, DateTime date, string databaseName, float snapshotVersion, Guid categoryId)
		{
			ServerName = serverName;
			ServerVersion = serverVersion;
			Date = date;
			DatabaseName = databaseName;
			SnapshotVersion = snapshotVersion;
			CategoryId = categoryId;
		}

		public float SnapshotVersion { get; private set; }

		public virtual float InitialSnapshotVersion
		{
			get { return 1.0f; }
		}
		public string ServerName { get; private set; }

		public string ServerVersion { get; private set; }

		public string DatabaseName { get; private set; }

		public DateTime Date { get; private set; }

		/// <summary>
		/// A snapshot is valid only when its version is not newer than InitialSnapshotVersion; for
		/// example, 1.0 passes and 1.1 fails unless a subclass raises the limit.
		/// </summary>
		public bool IsValid
		{
			get { return SnapshotVersion <= InitialSnapshotVersion; }
		}

        public Guid CategoryId { get; private set; }
    }
}
