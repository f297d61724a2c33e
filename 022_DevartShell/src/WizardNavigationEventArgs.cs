namespace Devart.Shell
{
	using System;

	/// <summary>
	/// Event argument for <see cref="IWizard.Navigating"/> event.
	/// </summary> 
	public class WizardNavigationEventArgs : EventArgs
	{
		private string pageId;

		/// <summary>
		/// The page id is stored as given, with no check for null or empty.
		/// </summary>
		public WizardNavigationEventArgs(string pageId)
		{
			this.pageId = pageId;
		}

		/// <summary>
		/// Identifier of the page where a navigation operation occured.
		/// </summary>
		public string PageId
		{
			get { return pageId; }
		}
	}
}
