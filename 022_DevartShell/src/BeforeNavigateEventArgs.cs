using System;

namespace Devart.Shell
{
	/// <summary>
	/// Event argument for <see cref="IHelpHost.BeforeNavigate"/> event.
	/// </summary>
	public class BeforeNavigateEventArgs : EventArgs
	{
		private string url;
		private bool cancel;

		/// <summary>
		/// Cancel starts false, so navigation goes ahead unless a handler sets it.
		/// </summary>
		public BeforeNavigateEventArgs(string url)
		{
			this.url = url;
		}

		/// <summary>
		/// URL address of the navigation target.
		/// </summary>
		public string Url
		{
			get { return url; }
			// Handlers may rewrite the target before navigation goes ahead.
			set { url = value; }
		}

		/// <summary>
		/// Determines if the navigation operation should be cancelled.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}
}
