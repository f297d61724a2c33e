namespace Devart.SytaTor.DataExport
{
	/// <summary>
	/// Paper size of an exported page. The first five follow the items of the page size box of the print options page
	/// (A3, A4, Executive, Legal, Letter), which casts its selected index to this type.
	/// </summary>
	public enum PageFormat
	{
		A3,
		A4,
		Executive,
		Legal,
		Letter,
		A5,
		B5
	}

	/// <summary>
	/// Orientation of an exported page.
	/// </summary>
	public enum PageOrientation
	{
		Portrait,
		Landscape
	}
}
