/*
 * Stores one grid column's edit, sort and filter settings together with its absolute index, as a
 * mutable record.
 */
using DevExpress.Utils;

namespace Devart.SytaTor
{
	internal class GridColumnInfo
	{
		#region Fields

		private bool m_allowEdit;
		/// <summary>
		/// Sorting uses DevExpress DefaultBoolean, so besides true and false it can be left at
		/// Default, unlike the plain edit and filter flags.
		/// </summary>
		private DefaultBoolean m_allowSort;
		private bool m_allowFilter;
		private int m_absoluteIndex;

		#endregion

		#region Constructors

		public GridColumnInfo(bool allowEdit, DefaultBoolean allowSort, bool allowFilter, int absoluteIndex)
		{
			m_allowEdit = allowEdit;
			m_allowSort = allowSort;
			m_allowFilter = allowFilter;
			m_absoluteIndex = absoluteIndex;
		}

		#endregion

		#region Properties

		public int AbsoluteIndex
		{
			get { return m_absoluteIndex; }
			set { m_absoluteIndex = value; }
		}

		public bool AllowEdit
		{
			get { return m_allowEdit; }
			set { m_allowEdit = value; }
		}

		public DefaultBoolean AllowSort
		{
			get { return m_allowSort; }
			set { m_allowSort = value; }
		}

		public bool AllowFilter
		{
			get { return m_allowFilter; }
			set { m_allowFilter = value; }
		}

		#endregion
	}
}
