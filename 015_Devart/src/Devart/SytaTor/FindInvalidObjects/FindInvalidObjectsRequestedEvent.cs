/*
 * Typed event that publishes a FindInvalidObjectsRequest to its subscribers.
 */
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects
{
	internal class FindInvalidObjectsRequestedEvent : CompositePresentationEvent<FindInvalidObjectsRequest>
	{
	}
}
