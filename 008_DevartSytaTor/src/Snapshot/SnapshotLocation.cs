/*
 * Identifies a snapshot file by an absolute path plus a provider id, and rejects relative paths
 * when it is constructed.
 */
using Devart.Common;
using System;
using System.IO;

namespace Devart.SytaTor.Snapshot
{
	class SnapshotLocation : ILocation
	{
		public SnapshotLocation(string moniker, Guid providerId)
		{
			Guard.ArgumentNotNullOrEmpty(moniker, "moniker");

			if (!Path.IsPathRooted(moniker))
				throw new ArgumentException("The moniker is not an absolute path to snapshot file.", "moniker");

			Moniker = moniker;
			ProviderId = providerId;
		}

		public LocationType Type
		{
			get { return LocationType.File; }
		}

		public string Moniker { get; private set; }

		public Guid ProviderId { get; private set; }

		/// <summary>
		/// Equality compares only the path, case-sensitively, and the location type, and ignores
		/// ProviderId, so the same file under two providers counts as equal.
		/// </summary>
		public bool Equals(ILocation other)
		{
			if (other == null)
				return false;
			return string.Equals(Moniker, other.Moniker, StringComparison.Ordinal) && Type == other.Type;
		}
	}
}
