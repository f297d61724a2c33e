using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using Devart.SytaTor.DataImport;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	#region Custom event args

	/// <summary>
	/// Event args for range changes.
	/// </summary>
	public class RangeChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Kept by reference, so handlers see the same Range instance that lives in the collection.
		/// </summary>
		private Range _range;
		/// <summary>
		/// Position of the range in the Ranges collection at the moment the event was raised.
		/// </summary>
		private int _rangeindex;

		/// <summary>
		/// Initializes a new instance of the <see cref="RangeChangedEventArgs"/> class.
		/// </summary>
		/// <param name="range">Reference for the changed Range object.</param>
		/// <param name="rangeIndex">Index of changed Range object in Ranges collection.</param>
		public RangeChangedEventArgs(Range range, int rangeIndex)
		{
			_range = range;
			_rangeindex = rangeIndex;
		}

		/// <summary>
		/// Gets a reference for the changed Range object.
		/// </summary>
		public Range Range
		{
			get { return _range; }
		}

		/// <summary>
		/// Gets an index of changed Range object in Ranges collection.
		/// </summary>
		public int RangeIndex
		{
			get { return _rangeindex; }
		}
	}

	/// <summary>
	/// Event args for positioning marker changing.
	/// </summary>
	public class MarkerPositionChangingEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as given; the receiver reads NewPosition and sets Cancel to veto the move.
		/// </summary>
		private int _OldPosition;
		private int _NewPosition;
		private bool _Cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="MarkerPositionChangingEventArgs"/> class.
		/// </summary>
		/// <param name="oldPosition">Old position of marker</param>
		/// <param name="newPosition">New position of marker</param>
		public MarkerPositionChangingEventArgs(int oldPosition, int newPosition)
		{
			_OldPosition = oldPosition;
			_NewPosition = newPosition;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled.
		/// </summary>
		public bool Cancel
		{
			// False by default; a handler sets it to true to keep the marker at OldPosition.
			get { return _Cancel; }
			set { _Cancel = value; }
		}

		/// <summary>
		/// Gets an old position of marker.
		/// </summary>
		public int OldPosition
		{
			get { return _OldPosition; }
		}

		/// <summary>
		/// Gets a new position of marker.
		/// </summary>
		public int NewPosition
		{
			get { return _NewPosition; }
		}
	}

	#endregion
}
