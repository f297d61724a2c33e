using System.Drawing;

namespace Devart.Shell
{
	/// <summary>
	/// Structure containing information about completion item
	/// </summary>
	public struct ColorizedItem
	{
		/// <summary>
		/// Item content
		/// </summary>
		public string Text;

		/// <summary>
		/// Item foreground color
		/// </summary>
		public Color ForeColor;

		/// <summary>
		/// Creates a new completion item
		/// </summary>
		/// <param name="text">Item content</param>
		/// <param name="foreColor">Item foreground color</param>
		public ColorizedItem(string text, Color foreColor)
		{
			// This is a mutable struct with public fields; copies are independent, so changing a
			// copy does not change the original.
			this.Text = text;
			this.ForeColor = foreColor;
		}
	}
}
