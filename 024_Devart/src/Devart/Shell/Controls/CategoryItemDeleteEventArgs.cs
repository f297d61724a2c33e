using System.ComponentModel;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Provides event data for <see cref="CategoryList"/> control's
	/// item deleting events.
	/// </summary>
	public class CategoryItemDeleteEventArgs : CancelEventArgs
	{
		/// <summary>
		/// A handler can set Cancel to stop the removal; the cancel argument gives its starting
		/// value.
		/// </summary>
		public CategoryItemDeleteEventArgs(ItemInfo item, bool cancel)
			: base(cancel)
		{
			this.item = item;
		}

		/// <summary>
		/// Gets the removing item.
		/// </summary>
		public ItemInfo Item
		{
			get { return item; }
		}

		private ItemInfo item;
	}
}
