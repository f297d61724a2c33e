/*
 * Hosts a Visual Studio code window's UI element pane inside a WPF ElementHost passed in as the
 * host control. The base class takes the host control, DTE and language GUID, and this subclass
 * changes only how the code window is attached to its parent.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using Devart.SytaTor.Integration;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace HostIntegration
{
	// 
	// Editor implementation that hosts the code window inside an ElementHost
	// 
	internal class ElementHostEditorImplementation : CoreEditorImplementation
	{
		//
		// Constructs an instance of the editor implementation
		//
		public ElementHostEditorImplementation(System.Windows.Forms.Control hostControl, DTE2 dte, Guid programmingLanguageGuid) : base(hostControl, dte, programmingLanguageGuid)
		{
		}

		protected override void AssignEditorParent(IVsCodeWindow codeWindow)
		{
			IVsUIElementPane pane = codeWindow as IVsUIElementPane;
			// The pane is sited with the service provider before CreateUIElementPane is called,
			// and a failing HRESULT from either call becomes an exception.
			ErrorHandler.ThrowOnFailure(pane.SetUIElementSite(this.serviceProvider));
			object ppunkPane;
			// The created pane is cast to FrameworkElement and set as the host's child, so
			// hostControl must be an ElementHost.
			ErrorHandler.ThrowOnFailure(pane.CreateUIElementPane(out ppunkPane));
			((ElementHost) (this.hostControl)).Child = (UIElement) (FrameworkElement) ppunkPane;
		}
	}
}
