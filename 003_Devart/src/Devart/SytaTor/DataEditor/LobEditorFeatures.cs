/*
 * Declares four small capability interfaces: toggles for whitespace display, image scaling and
 * word wrap, plus copy-with-header.
 */
namespace Devart.SytaTor.DataEditor
{
	internal interface IViewWhiteSpaces
	{
		bool ViewWhiteSpaces { get; set; }
	}

	internal interface IScaleImage
	{
		bool ScaleImage { get; set; }
	}

	internal interface IWordWrap
	{
		bool WordWrap { get; set; }
	}

	internal interface ICopyWithHeader
	{
		void CopyWithHeader();
	}
}
