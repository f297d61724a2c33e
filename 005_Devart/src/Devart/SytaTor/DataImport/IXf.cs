/*
 * Exposes the number-format index used by a cell format.
 */
namespace Devart.SytaTor.DataImport
{
	internal interface IXf
	{
		uint FormatIndex { get;}
	}
}
