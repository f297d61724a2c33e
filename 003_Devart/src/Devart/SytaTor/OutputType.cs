/*
 * Lists the destinations output can go to: file, query or clipboard.
 */
namespace Devart.SytaTor
{
	internal enum OutputType
	{
		File,
		Query,
		Clipboard
	}
}
