/*
 * A text line list that reports clear, insert, remove and change notifications as events. Each
 * event fires before the base handler runs.
 */
using System;

namespace Devart.Shell.Common
{
	public sealed class EventStringList : StringListEx, ITextSourceEventsProvider
	{
		#region Properties

		#endregion
		#region Methods
		protected override void OnClear()
		{
			if (Cleared != null)
				Cleared();

			base.OnClear();
		}

		/// <summary>
		/// Handlers receive the line index passed to OnLineAdd. With no subscribers, only the base
		/// handler runs.
		/// </summary>
		protected override void OnLineAdd( int line )
		{
			if ( LineInserted != null )
				LineInserted( line );

			base.OnLineAdd( line );

		}

		protected override void OnLineRemove( int line )
		{
			if ( LineRemoved != null )
				LineRemoved( line );


			base.OnLineRemove( line );
		}

		protected override void OnLineChange( int line )
		{
			if ( LineChanged != null )
				LineChanged( line );

			base.OnLineChange( line );
		}
		#endregion
		#region ITextSourceEventsProvider Members

		public event Action<int> LineInserted;
		public event Action<int> LineChanged;
		public event Action<int> LineRemoved;
		public event Action Reinitialize;
		public event Action Cleared;
		#endregion
	}
}
