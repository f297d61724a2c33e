/*
 * Declares a composite presentation event type whose payload is an ActivationContext; it adds no
 * members.
 */
namespace ae
{
	internal class ActivationContextEvent : Devart.Shell.CompositePresentationEvent<App.Activation.ActivationContext>
	{
		public ActivationContextEvent() {}
	}
}
