using System.Collections.Generic;

using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.Actions
{
	/// <summary>
	/// Provides the helper methods to generate the scripts for database objects validation.
	/// </summary>
	public static class FixScriptGenerator
	{
		/// <summary>
		/// Generate the ALTER script and open it in the T-SQL editor.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModels"> A collection of invalid database objects. </param>
		public static void AlterScriptToNewDocument(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModels)
		{
			// Resolve is called on every use; a provider without a registered generator fails
			// here.
			IFixScriptGenerator generator = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<IFixScriptGenerator>();
			generator.AlterScriptToNewDocument(connectionSupport, invalidObjectModels);
		}

		/// <summary>
		/// Generate the DROP script and open it in the T-SQL editor.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModels"> A collection of invalid database objects. </param>
		public static void DropScriptToNewDocument(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModels)
		{
			IFixScriptGenerator generator = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<IFixScriptGenerator>();
			generator.DropScriptToNewDocument(connectionSupport, invalidObjectModels);
		}

		/// <summary>
		/// Generate the ALTER script and copy it to clipboard.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModels"> A collection of invalid database objects. </param>
		public static void AlterScriptToClipboard(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModels)
		{
			IFixScriptGenerator generator = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<IFixScriptGenerator>();
			generator.AlterScriptToClipboard(connectionSupport, invalidObjectModels);
		}

		/// <summary>
		/// Generate the DROP script and copy it to clipboard.
		/// </summary>
		/// <param name="connectionSupport"> The data connection support contract. </param>
		/// <param name="invalidObjectModels"> A collection of invalid database objects. </param>
		public static void DropScriptToClipboard(IDataConnectionSupport connectionSupport,
			IEnumerable<InvalidObjectModel> invalidObjectModels)
		{
			IFixScriptGenerator generator = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<IFixScriptGenerator>();
			generator.DropScriptToClipboard(connectionSupport, invalidObjectModels);
		}
	}
}
