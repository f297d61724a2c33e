using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// A data import as its wizard pages, option controls and preview loaders see it (implemented by <see cref="Import"/>).
	/// </summary>
	public interface IDataImport
	{
		IOptionGroup Options { get; }

		FileFormats Format { get; set; }

		/// <summary>
		/// Runs the import with the current options and mappings.
		/// </summary>
		void Import();
	}
}
