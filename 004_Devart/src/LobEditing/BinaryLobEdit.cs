/*
 * Binary LOB editor bound to SqlLobEditInfo.BinaryInfo. Its mask box shows an empty string for
 * null, DBNull or SqlBinary.Null values, and any other value gets the base display text.
 */
using System;
using Devart.Data.SqlServer.SqlTypes;
using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using DevExpress.XtraEditors.Registrator;

namespace LobEditing
{
	internal class BinaryLobEdit : LobEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlLobEditInfo.BinaryInfo;
			}
		}

		protected override void UpdateMaskBoxDisplayText()
		{
			if (base.EditValue == null || base.EditValue == Convert.DBNull || ((base.EditValue is SqlBinary) && ((SqlBinary)base.EditValue).IsNull))
			{
				this.MaskBox.SetEditValue(string.Empty, string.Empty, true);
				return;
			}
			base.UpdateMaskBoxDisplayText();
		}
	}
}
