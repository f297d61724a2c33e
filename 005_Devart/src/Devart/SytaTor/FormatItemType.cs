/*
 * Whether a format item is built-in, custom or special.
 */
namespace Devart.SytaTor
{
	internal enum FormatItemType
	{
		Embedded,
		Custom,
        Special
	}
}
