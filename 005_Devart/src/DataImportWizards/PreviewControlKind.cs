namespace DataImportWizards
{
	/// <summary>
	/// The preview that PreviewControlFactory builds: the fixed-width text view, or a grid of binary-aware (workbook) or
	/// plain (worksheet) cells.
	/// </summary>
	internal enum PreviewControlKind
	{
		Text,
		Workbook,
		Worksheet
	}
}
