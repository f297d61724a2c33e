/*
 * Extends IProgress with disposal, cancellation, a message overload that takes an
 * InvalidObjectModel, and an event for found invalid objects.
 */
using System;

using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;
using Devart.SytaTor.Repository;

namespace Devart.SytaTor.FindInvalidObjects.Interfaces
{
	public interface IFindInvalidObjectProgress : IProgress, IDisposable
	{
		void SetMessage(string message, InvalidObjectModel model);
		void Cancel();

		event EventHandler<EventArgs<InvalidObjectModel>> InvalidObjectFound;
	}
}
