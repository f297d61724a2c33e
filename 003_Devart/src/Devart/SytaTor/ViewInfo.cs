/*
 * Records a grid row position together with whether that row is expanded and whether it was found,
 * as a mutable record set through the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace Devart.SytaTor
{
	internal class ViewInfo
	{
		#region Fields

		/// <summary>
		/// No range check is made, so any int, including a negative value, is accepted.
		/// </summary>
		private int m_row;
		private bool m_expanded;
		private bool m_found;

		#endregion

		#region Constructors

		public ViewInfo(int row, bool expanded, bool found)
		{
			m_row = row;
			m_expanded = expanded;
			m_found = found;
		}

		#endregion

		#region Properties

		public int Row
		{
			get { return m_row; }
			set { m_row = value; }
		}

		public bool Expanded
		{
			get { return m_expanded; }
			set { m_expanded = value; }
		}

		public bool Found
		{
			get { return m_found; }
			set { m_found = value; }
		}

		#endregion
	}
}
