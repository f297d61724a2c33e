using System.Windows.Forms;

using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// RepositoryItem for the <see cref="IncludeCheckableEdit"/>
	/// </summary>
	public class RepositoryItemCheckableEdit : RepositoryItemCheckEdit
	{
		/// <summary>
		/// Registers IncludeCheckableEdit with the standard view info and a painter that leaves out
		/// the check mark for values that cannot be checked.
		/// </summary>
		public static readonly EditorClassInfo Info = new EditorClassInfo(
			"RepositoryItemCheckableEdit",
			typeof(IncludeCheckableEdit),
			typeof(RepositoryItemCheckableEdit),
			typeof(CheckEditViewInfo),
			new IncludeCheckablePainter(),
			false);

		/// <summary>
		/// Gets the check state from an ICheckable value
		/// </summary>
		/// <param name="val">Included value</param>
		/// <param name="allowGrayed">Whether the grayed state is allowed</param>
		/// <returns>check state</returns>
		protected override CheckState GetStateByValue(object val, bool allowGrayed)
		{
			ICheckable checkable = val as ICheckable;
			if (checkable == null)
			{
				return base.GetStateByValue(val, allowGrayed);
			}

			return checkable.CheckState;
		}
		protected override EditorClassInfo EditorClassInfo
		{
			get
			{
				return Info;
			}
		}
	}

	/// <summary>
	/// Included check items
	/// </summary>
	public class IncludeCheckableEdit : CheckEdit
	{
		/// <summary>
		/// Defines view information for the <see cref="IncludeCheckableEdit"/>
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return RepositoryItemCheckableEdit.Info; }
		}

		/// <summary>
		/// Extended information about included
		/// </summary>
		public override CheckState CheckState
		{
			set
			{
				// The state is written to the bound ICheckable rather than to the base editor;
				// disabled or non-ICheckable values ignore the assignment entirely and raise no
				// change event.
				ICheckable c = this.ViewInfo.EditValue as ICheckable;
				if (c != null && c.Enabled)
				{
					c.CheckState = value;
					this.ViewInfo.RefreshDisplayText = true;
					this.ViewInfo.UpdateEditValue();
					OnEditValueChanged();
				}
			}
		}
	}

	/// <summary>
	/// Extended paint for the <see cref="DevExpress.XtraEditors.Drawing.CheckEditPainter"/>
	/// </summary>
	public class IncludeCheckablePainter : DevExpress.XtraEditors.Drawing.CheckEditPainter
	{
		/// <summary>
		/// Draws the check mark only for enabled checkable values
		/// </summary>
		/// <param name="info">View information</param>
		protected override void DrawCheck(ControlGraphicsInfoArgs info)
		{
			ICheckable c = ((CheckEditViewInfo)info.ViewInfo).EditValue as ICheckable;
			// Values that are disabled or not ICheckable are drawn without any check mark.
			if (c != null && c.Enabled)
			{
				base.DrawCheck(info);
			}
		}
	}
}
