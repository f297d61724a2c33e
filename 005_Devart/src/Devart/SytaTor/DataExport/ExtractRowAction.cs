/*
 * Callback that returns the values of the next row to export.
 */
namespace Devart.SytaTor.DataExport
{
	internal delegate object[] ExtractRowAction();
}
