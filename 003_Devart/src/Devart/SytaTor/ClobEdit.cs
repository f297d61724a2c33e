/*
 * Text large-object editor that switches its inline text box off for long values and blanks the
 * mask box when the item treats the value as null.
 */
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor
{
	public class ClobEdit : LobEdit
	{
		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo => LobEditInfo.ClobInfo;

		protected override void UpdateMaskBoxDisplayText( )
		{
			if( MaskBox != null && ( (RepositoryItemClobEdit)this.Properties ).PublishedIsNullValue( EditValue ) )
				MaskBox.SetEditValue( null, string.Empty, true );
			else
				base.UpdateMaskBoxDisplayText( );
		}
		public override object EditValue
		{
			get => base.EditValue;
			set
			{
				base.EditValue = value;
				RepositoryItemClobEdit item = this.Properties as RepositoryItemClobEdit;
				string displayText = item.GetDisplayText( value );
				// && binds before ||: a 2001-character string hides the editor, and empty display
				// text hides it unless the item reports a real empty string.
				item.TextEditStyle = LobEditInfo.IsLongString( displayText ) || string.IsNullOrEmpty( displayText ) && !item.HasEmptyString( value ) ? DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor : DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
			}
		}
	}
}
