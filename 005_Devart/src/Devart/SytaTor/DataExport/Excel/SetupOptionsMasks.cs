/*
 * Bit masks for the options field of page-setup settings, such as orientation and printing of
 * notes.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum SetupOptionsMasks
	{
		PrintPagesInRows = 1,
		Portrait = 0x0002,
		OptionsNotInit = 0x0004,
		PrintBlackAndWhite = 0x0008,
		Quality = 0x0010,
		PrintNotes = 0x0020,
		UseOrientation = 0x0040,
		AutoPageNumbers = 0x0080,
		PrintNotesAtEnd = 0x0200
	}
}
