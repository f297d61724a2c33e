using System.Collections.Generic;

using Devart.SytaTor.FindInvalidObjects.Interfaces;

namespace Devart.SytaTor.FindInvalidObjects
{
	/// <summary>
	/// Creates one progress tracker per search covering the named databases.
	/// </summary>
	internal interface IProgressProvider
	{
		/// <summary>
		/// Shows the progress.
		/// </summary>
		/// <param name="databaseNames">The database names.</param>
		IFindInvalidObjectProgress BeginProgress(IEnumerable<string> databaseNames);

		void EndProgress();
	}
}
