using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// Provides information about notification.
	/// </summary>
	public class NotificationInfo
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of class <see cref="NotificationInfo"/>.
		/// </summary>
		public NotificationInfo()
		{
			// The constructor only sets AutoHideDelay; BeforeShowDelay and ImageId keep the int
			// default of 0, and every reference property starts as null.
			AutoHideDelay = 7000;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets caption of the notification.
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// Gets or sets text of the notification.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Gets or sets image of the notification.
		/// </summary>
		public Image Image { get; set; }

		/// <summary>
		/// Gets or sets <see cref="Image"/> by id of shared image in image collection.
		/// <see cref="ImageId"/> has an advantage over <see cref="Image"/> in this case, that shared image 
		/// won't be cloned in memory and creating and notification popup will be faster.
		/// </summary>
		public int ImageId { get; set; }

		/// <summary>
		/// Gets or sets a custom <see cref="IAlertLayout"/> to customize the notification created by API or a custom 
		/// control that inherits a <see cref="Control"/>.
		/// </summary>
		public IAlertLayout Layout { get; set; }

		/// <summary>
		/// Gets or sets invisible form auto hide delay in milliseconds.
		/// Default is 7000.
		/// </summary>
		public int AutoHideDelay { get; set; }

		/// <summary>
		/// Instructs to display notification in <see cref="NotificationInfo.BeforeShowDelay"/>
		/// ms after it's creation. Default is 0.
		/// </summary>
		public int BeforeShowDelay { get; set; }

		/// <summary>
		/// Instructs to execute an action on notification's item click.
		/// </summary>
		public Action<string> ItemClick { get; set; }

		/// <summary>
		/// Instructs to execute an action when notification is closed.
		/// </summary>
		public Action Closed { get; set; }

		#endregion
	}
}
