using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor
{
	/// <summary>
	/// Represents a viewinfo type for in-place inline BlobEdit editor
	/// </summary>
	public class BlobEditViewInfo : LobEditViewInfo
	{
		/// <summary>
		/// Creates an instance of a BlobEditViewInfo class
		/// </summary>
		public BlobEditViewInfo(RepositoryItem item): base(item)
		{
		}

		/// <summary>
		/// Gets the params passed into item instance to get text display
		/// </summary>
		protected override string GetDisplayText()
		{
			// The text comes from the item, which decides between icon mode, empty text and
			// NullText.
			return this.Item.GetDisplayText(EditValue);
		}
	}
}
