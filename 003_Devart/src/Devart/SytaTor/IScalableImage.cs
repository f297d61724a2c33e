/*
 * Contract for views that expose a switchable image-scaling flag.
 */
namespace Devart.SytaTor
{
	interface IScalableImage
	{
		bool ScaleImage { get; set; }
	}
}
