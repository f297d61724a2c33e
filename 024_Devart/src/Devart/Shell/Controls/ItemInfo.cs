using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Used to store tree browser's type information.
	/// </summary>
	public class ItemInfo
	{
		// Stores type's images.
		protected ImagePair images;

		// Type name.
		public string Name;

		// Name to be displayed.
		public string DisplayName;

		// Description.
		public string Description;

		/// <summary>
		/// Gets type's images.
		/// </summary>
		public virtual ImagePair Images
		{
			get
			{
				// The pair is created on first access, so Images never returns null unless an
				// override does.
				if (images == null)
				{
					images = new ImagePair();
				}

				return images;
			}
		}

		// Display order.
		public int DisplayOrder = -1;
	}

	/// <summary>
	/// Used to store tree browser's group information.
	/// </summary>
	public class GroupInfo : ItemInfo
	{
		/// <summary>
		/// Gets group's items.
		/// </summary>
		public List<ItemInfo> Items
		{
			get { return items; }
		}
		
		// Stores group's items.
		protected List<ItemInfo> items = new List<ItemInfo>();
	}

	/// <summary>
	/// Used to store small and large images as pair.
	/// </summary>
	public class ImagePair
	{
		private Image smallImage;
		private Image largeImage;

		public virtual Image SmallImage
		{
			get { return smallImage; }
			set { smallImage = value; }
		}

		public virtual Image LargeImage
		{
			get { return largeImage; }
			set { largeImage = value; }
		}
	}
}
