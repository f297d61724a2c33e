/*
 * Declares a presentation event that carries an InvalidObjectPayload and adds nothing beyond the
 * base CompositePresentationEvent.
 */
using System.Runtime.CompilerServices;
using DPM3iMA3aDMsxYUlXOC;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects
{
    internal class InvalidObjectPayloadEvent : CompositePresentationEvent<InvalidObjectPayload>
    {
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public InvalidObjectPayloadEvent()
        {
        }
    }
}
