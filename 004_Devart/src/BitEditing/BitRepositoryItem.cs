/*
 * Three-state check box repository item that maps between check states and SqlBoolean in both
 * directions: Checked is True, Unchecked is False, and Indeterminate is SqlBoolean.Null.
 */
using System.Windows.Forms;
using Devart.Data.SqlServer.SqlTypes;
using Devart.SytaTor.SqlServer;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace BitEditing
{
	internal class BitRepositoryItem : RepositoryItemCheckEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BitInfo;
			}
		}

		public override object GetValueByState(CheckState state)
		{
			if (state == CheckState.Indeterminate)
			{
				return SqlBoolean.Null;
			}
			if (state == CheckState.Checked)
			{
				return SqlBoolean.True;
			}
			return SqlBoolean.False;
		}

		protected override CheckState GetStateByValue(object value, bool isNullValue)
		{
			// Null and any value that is not a SqlBoolean go to the base mapping.
			if (!(value is SqlBoolean))
			{
				return base.GetStateByValue(value, isNullValue);
			}
			SqlBoolean sqlBoolean = (SqlBoolean)value;
			if (sqlBoolean.IsTrue)
			{
				return CheckState.Checked;
			}
			if (sqlBoolean.IsFalse)
			{
				return CheckState.Unchecked;
			}
			// A SqlBoolean that is neither true nor false is SqlBoolean.Null.
			return CheckState.Indeterminate;
		}
	}
}
