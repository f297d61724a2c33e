/*
 * Contract for text editors that expose a word-wrap on/off property.
 */
namespace Devart.SytaTor
{
	interface ITextEditorWordWarp
	{
		bool WordWrap { get; set; }
	}
}
