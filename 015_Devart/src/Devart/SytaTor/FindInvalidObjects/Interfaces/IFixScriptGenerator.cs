using System.Collections.Generic;

using Devart.SytaTor.FindInvalidObjects.Models;

namespace Devart.SytaTor.FindInvalidObjects.Interfaces
{
	/// <summary>
	/// Provides the methods for fix script generating.
	/// </summary>
	public interface IFixScriptGenerator
	{
		/// <summary>
		/// Generate the ALTER script and open it in the T-SQL editor.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModel"> A collection of invalid database objects. </param>
		void AlterScriptToNewDocument(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModel);

		/// <summary>
		/// Generate the ALTER script and copy it to clipboard.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModel"> A collection of invalid database objects. </param>
		void AlterScriptToClipboard(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModel);

		/// <summary>
		/// Generate the DROP script and open it in the T-SQL editor.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModels"> A collection of invalid database objects. </param>
		void DropScriptToNewDocument(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModels);

		/// <summary>
		/// Generate the DROP script and copy it to clipboard.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModels"> A collection of invalid database objects. </param>
		void DropScriptToClipboard(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModels);
	}
}
