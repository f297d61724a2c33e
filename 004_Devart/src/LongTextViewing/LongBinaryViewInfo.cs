/*
 * View info for binary LOB cells that reports long text only when the edit value is non-null and
 * LobEditInfo.IsLongString accepts its SqlBinary length.
 */
using Devart.Data.SqlServer.SqlTypes;
using Devart.SytaTor;
using Devart.Shell.Common.Utils;
using DevExpress.XtraEditors.Repository;

namespace LongTextViewing
{
	internal class LongBinaryViewInfo : ClobEditViewInfo
	{
		public LongBinaryViewInfo(RepositoryItem e) : base(e)
		{
		}

		public override bool HasLongText
		{
			get
			{
				return !MiscUtils.IsNull(base.EditValue) && LobEditInfo.IsLongString(((SqlBinary)base.EditValue).Length);
			}
		}
	}
}
