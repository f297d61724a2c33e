/*
 * Lists the forms in which a Lob value can be represented.
 */
namespace Devart.SytaTor
{
	enum LobRepresentation
	{
		Text,
		RichText,
		Xml,
		Html,
		Hex,
		Image,
		JSON,
		Spatial,
		PdfView
	}
}
