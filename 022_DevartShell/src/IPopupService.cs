/*
 * Maps object types to popup providers and shows a popup at a point for a collection of objects
 * with a primary command target. It also updates or invokes a command against those objects.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("2BAC5CC2-19B2-404f-9026-C7291A434107")]
    public interface IPopupService
	{
		bool PopupMenuVisible { get; }
		void RegisterPopupProvider(Type objectType, IPopupProvider provider);
		IPopupProvider GetPopupProvider(Type objectType);
        void ShowPopup(System.Drawing.Point position, ICollection objects, ICommandTarget primaryCommandTarget);
		CommandStatus UpdateCommand(ICommand command, ICollection objects, ICommandTarget primaryCommandTarget);
		CommandStatus InvokeCommand(ICommand command, ICollection objects, ICommandTarget primaryCommandTarget);
	}
}
