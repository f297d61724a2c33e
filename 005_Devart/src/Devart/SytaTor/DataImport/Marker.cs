namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// A column border that the user sets in the fixed-width text preview, at a character position.
	/// </summary>
	public class Marker
	{
		public Marker(int position)
		{
			Position = position;
		}

		public int Position { get; set; }

		/// <summary>
		/// The marker being dragged, drawn highlighted.
		/// </summary>
		public bool Selected { get; set; }
	}

	/// <summary>
	/// A column of the fixed-width text preview: the characters from X1 up to X2 between two markers, and the name of the
	/// target column it is mapped to.
	/// </summary>
	public class Range
	{
		public Range(int x1, int x2)
		{
			X1 = x1;
			X2 = x2;
		}

		public int X1 { get; set; }

		public int X2 { get; set; }

		public string Name { get; set; }

		public bool Selected { get; set; }
	}
}
