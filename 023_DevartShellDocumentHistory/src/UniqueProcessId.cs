/*
 * Identifies a process by its id plus its start time cut to whole seconds, so a later process that
 * reuses the id does not compare equal. IsAlive looks up the live process and compares its start
 * time.
 */
namespace Devart.Shell.DocumentHistory
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Specifies an unique process id.
	/// </summary>
	internal struct UniqueProcessId
	{
		private const int InvalidProcessId = -1;
		private DateTime startTime;

		/// <summary>
		/// Id -1, so IsAlive is false because Id must be positive.
		/// </summary>
		public static readonly UniqueProcessId Invalid = new UniqueProcessId { Id = InvalidProcessId };

		public UniqueProcessId(int processId, DateTime startTime) : this()
		{
			StartTime = startTime;
			Id = processId;
		}

		public UniqueProcessId(int processId) : this(processId, GetStartTime(processId))
		{
		}

		public int Id { get; set; }

		public DateTime StartTime
		{
			get { return startTime; }
			set
			{
				// Drops the sub-second part so times from different sources compare equal; for
				// example, 10:15:30.742 is stored as 10:15:30.
				startTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
			}
		}

		public bool IsAlive
		{
			get
			{				
				// A process that exited or whose id was reused gives a different start time.
				return Id > 0 && GetStartTime(Id) == StartTime;
			}
		}

		public override bool Equals(object obj)
		{
			// If parameter is null or of another type return false.
			if (!(obj is UniqueProcessId))
				return false;

			// Return true if the fields match:
			UniqueProcessId p = (UniqueProcessId)obj;
			return this == p;
		}

		public override int GetHashCode()
		{
			// Mixes the id with the start-time hash so both take part.
			return Id ^ StartTime.GetHashCode() * Id;
		}

		private static DateTime GetStartTime(int processId)
		{
			try
			{
				DateTime dt = Process.GetProcessById(processId).StartTime;
				return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
			}
			catch
			{
				// Any failure in the lookup yields MinValue.
				return DateTime.MinValue;
			}
		}

		public static bool operator ==(UniqueProcessId p1, UniqueProcessId p2)
		{
			return p1.Id == p2.Id && p1.StartTime == p2.StartTime;
		}

		public static bool operator !=(UniqueProcessId p1, UniqueProcessId p2)
		{
			return !(p1 == p2);
		}
	}
}
