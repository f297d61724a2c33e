/*
 * Holds one column's display settings: width, visibility, how long values are shown, and whether
 * editing is allowed. They are plain read-write values with no checks.
 */
using System.Windows.Forms;
using DevExpress.Utils;

namespace Devart.SytaTor
{
	internal class ColInfo
	{
		private int width;

		private bool visible;

		/// <summary>
		/// DefaultBoolean has three states, so besides on and off a column can keep the default
		/// setting.
		/// </summary>
		private DefaultBoolean showLongValues;

		private bool readOnly;

		public ColInfo(bool visible, DefaultBoolean showLongValues, bool readOnly, int width)
		{
			Width = width;
			Visible = visible;
			ShowLongValues = showLongValues;
			ReadOnly = readOnly;
		}

		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		public DefaultBoolean ShowLongValues
		{
			get
			{
				return showLongValues;
			}
			set
			{
				showLongValues = value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = value;
			}
		}
	}
}
