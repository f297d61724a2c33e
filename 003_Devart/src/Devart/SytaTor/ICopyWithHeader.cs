/*
 * Contract for views that can copy their data together with a header.
 */
namespace Devart.SytaTor
{
	interface ICopyWithHeader
	{
		void CopyWithHeader();
	}
}
