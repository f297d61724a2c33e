using System;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// A column border that the user sets in the fixed-width text preview, at a character position. A move is announced
	/// first (a handler may cancel it), then reported to the ranges it bounds; disposing it disposes those ranges.
	/// </summary>
	public class Marker : IComparable<Marker>, IDisposable
	{
		private int position;
		private bool selected;

		public Marker(int position)
		{
			this.position = position;
		}

		public event EventHandler<MarkerPositionChangingEventArgs> MarkerPositionChanging;

		public event EventHandler MarkerPositionChanged;

		public event EventHandler MarkerSelectedChanged;

		public event EventHandler MarkerDisposed;

		public int Position
		{
			get { return position; }
			set
			{
				if (position == value)
					return;
				var args = new MarkerPositionChangingEventArgs(position, value);
				MarkerPositionChanging?.Invoke(this, args);
				if (args.Cancel)
					return;
				position = value;
				MarkerPositionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The marker being dragged, drawn highlighted.
		/// </summary>
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected == value)
					return;
				selected = value;
				MarkerSelectedChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool Visible { get; set; } = true;

		/// <summary>Whether the user may pick and drag the marker.</summary>
		public bool Selectable { get; set; } = true;

		/// <summary>Whether the user may remove the marker.</summary>
		public bool Removable { get; set; } = true;

		public int CompareTo(Marker other)
		{
			return position.CompareTo(other.position);
		}

		public void Dispose()
		{
			MarkerDisposed?.Invoke(this, EventArgs.Empty);
		}

		public override string ToString()
		{
			return position.ToString(System.Globalization.CultureInfo.CurrentCulture);
		}
	}

	/// <summary>
	/// A column of the fixed-width text preview: the characters from X1 up to X2, between two markers (it follows them
	/// as they move), and the name of the target column it is mapped to.
	/// </summary>
	public class Range : IDisposable
	{
		private readonly Marker left;
		private readonly Marker right;
		private int x1;
		private int x2;
		private string name;
		private bool disposed;

		public Range(int x1, int x2)
		{
			this.x1 = x1;
			this.x2 = x2;
		}

		public Range(Marker left, Marker right)
		{
			this.left = left;
			this.right = right;
			left.MarkerPositionChanged += OnMarkerPositionChanged;
			right.MarkerPositionChanged += OnMarkerPositionChanged;
			left.MarkerDisposed += OnMarkerDisposed;
			right.MarkerDisposed += OnMarkerDisposed;
		}

		public event EventHandler RangePositionChanged;

		public event EventHandler RangeNameChanged;

		public event EventHandler RangeDisposed;

		public int X1
		{
			get { return left != null ? left.Position : x1; }
			set { if (left != null) left.Position = value; else x1 = value; }
		}

		public int X2
		{
			get { return right != null ? right.Position : x2; }
			set { if (right != null) right.Position = value; else x2 = value; }
		}

		public string Name
		{
			get { return name; }
			set
			{
				if (name == value)
					return;
				name = value;
				RangeNameChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool Selected { get; set; }

		private void OnMarkerPositionChanged(object sender, EventArgs e)
		{
			RangePositionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnMarkerDisposed(object sender, EventArgs e)
		{
			Dispose();
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			if (left != null)
			{
				left.MarkerPositionChanged -= OnMarkerPositionChanged;
				right.MarkerPositionChanged -= OnMarkerPositionChanged;
				left.MarkerDisposed -= OnMarkerDisposed;
				right.MarkerDisposed -= OnMarkerDisposed;
			}
			RangeDisposed?.Invoke(this, EventArgs.Empty);
		}
	}
}
