using Devart.SytaTor.FindInvalidObjects.Models;

namespace Devart.SytaTor.FindInvalidObjects.Interfaces
{
	/// <summary>
	/// Provides methods to navigate to an specified object 
	/// </summary>
	public interface IObjectsExplorerNavigator
	{
		/// <summary>
		/// Returns silently when the connection is missing or cannot be opened.
		/// </summary>
		void Navigate(IDataConnectionSupport connectionSupport, InvalidObjectModel invalidObjectModel);
	}
}
