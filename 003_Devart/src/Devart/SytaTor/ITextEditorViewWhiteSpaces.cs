/*
 * Contract for text editors that can show or hide white space.
 */
namespace Devart.SytaTor
{
	interface ITextEditorViewWhiteSpaces
	{
		bool ViewWhiteSpaces { get; set; }
	}
}
