/*
 * Holds the data-import settings read by the editor and the generator. ErrorAction defaults to
 * AbortTransaction, and CreateTable defaults to false.
 */
namespace Devart.SytaTor.DataImport.ConsoleMode
{
	public class DataImportCommandLineParameters : ConnectableCommandLineParameters
	{
		public string TemplateFile { get; set; }
		public string InputTable { get; set; }
		public string TargetTable { get; set; }
		public ErrorAction ErrorAction { get; set; } = ErrorAction.AbortTransaction;
		public bool CreateTable { get; set; } = false;
	}
}
