using System.Runtime.InteropServices;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Creates data imports and opens the import wizard (fetched with ServiceManager.GetService).
	/// </summary>
	[Guid("e8779aec-be9f-4bd1-bc82-df5a798d5c32")]
	public interface IDataImportService
	{
		IDataImport CreateImport(FileFormats format);

		/// <param name="dataConnection">Connection of the target database, or null for the first registered provider.</param>
		/// <param name="database">Target database.</param>
		/// <param name="dbTable">Target table, or null.</param>
		IWizard ShowImportWizard(IDataConnectionSupport dataConnection, string database, IDbTable dbTable);

		/// <summary>
		/// Opens the import wizard on the given provider's connections.
		/// </summary>
		void ShowImportWizard(System.Guid provider);
	}
}
