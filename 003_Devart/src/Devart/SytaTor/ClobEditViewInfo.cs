using System.Drawing;
using System.Data.Common;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor
{
	/// <summary>
	/// Represents a viewinfo type for in-place inline ClobEdit editor
	/// </summary>
	public class ClobEditViewInfo : LobEditViewInfo
	{
		/// <summary>
		/// Creates an instance of a ClobEditViewInfo class
		/// </summary>
		public ClobEditViewInfo(RepositoryItem item): base(item)
		{
		}

		/// <summary>
		/// Gets the params passed into item instance to get text display
		/// </summary>
		protected override string GetDisplayText()
		{
			try
			{
				return Item.GetDisplayText(EditValue);
			}
			catch (DbException e)
			{
				ErrorIconText = e.Message;
				return e.Message;
			}
		}

		/// <summary>
		/// Determines if the editor value is worth to be edited in a popup form
		/// </summary>
		public virtual bool HasLongText
		{
			get
			{
				// Measures the display text, so in iconic mode (empty text) the value never counts
				// as long.
				return LobEditInfo.IsLongString(GetDisplayText());
			}
		}

		/// <summary>
		/// Gets or sets the edit value
		/// </summary>
		public override object EditValue
		{
			get
			{
				return base.EditValue;
			}
			set
			{
				base.EditValue = value;
				// Only the editor attached to a cell switches style: long text turns off inline
				// typing so it is edited in the popup.
				if (OwnerEdit != null)
					((RepositoryItemLobEdit)Item).SilentSetTextEditStyle(HasLongText ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard);
			}
		}
		
		/// <summary>
		/// Calculates viewinfo.BestFitArea. Long-text values take min space available.
		/// </summary>
		/// <param name="g">Graphics</param>
		protected override void CalcBestFitTextSize(Graphics g)
		{
			// Long text is not measured in full for best fit, so a column does not grow to fit the
			// whole value.
			this.CalcTextSize(g, !HasLongText);
		}

	}
}
