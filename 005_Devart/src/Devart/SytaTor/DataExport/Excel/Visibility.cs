/*
 * Numeric visibility states for a sheet: visible, hidden or strongly hidden.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum Visibility
	{
		Visible = 0,
		Hidden = 1,
		StrongHidden = 2
	}
}
