/*
 * Time editor repository item registered as SqlTimeEdit, pairing SqlTimeEditControl with spin-edit
 * view info and a button-edit painter. On its way to the provider, a DateTime is reduced to its
 * time of day and other values pass through unchanged.
 */
using System;
using Devart.Shell.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using nml2AKRlIJdqQw3K1m;

namespace Devart.SytaTor.SqlServer.Editors
{
	internal class SqlEditorRepository : RepositoryItemTimeEdit, IProviderValueConverter
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return SqlEditorRepository.SqlTimeEditInfo;
			}
		}

		public static readonly EditorClassInfo SqlTimeEditInfo = new EditorClassInfo("SqlTimeEdit", typeof(SqlTimeEditControl), typeof(SqlEditorRepository), typeof(BaseSpinEditViewInfo), new ButtonEditPainter(), false);

		public object ConvertToProviderValue(object value)
		{
			if (value is DateTime)
			{
				// For example, a DateTime at 14:30 on any date becomes the TimeSpan 14:30:00.
				return ((DateTime)value).TimeOfDay;
			}
			return value;
		}
	}
}
