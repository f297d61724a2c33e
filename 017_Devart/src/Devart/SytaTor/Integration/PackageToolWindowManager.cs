using Devart.SytaTor.Integration.Interfaces;
using System;
using System.Runtime.InteropServices;
using Devart.Shell;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Devart.SytaTor.Integration.Ssms;

namespace Devart.SytaTor.Integration
{
	/// <summary>
	/// Provides a host implementation for tool windows which are separate from package or usercontrol.
	/// </summary>
	public class PackageToolWindowManager : IToolWindowManager
	{
		/// <summary>
		/// The DTE object.
		/// </summary>
		DTE2 dte;
		/// <summary>
		/// Only one window is ever created per manager; later calls to Create return this cached
		/// instance.
		/// </summary>
		ISsmsToolWindow toolWindow;
		/// <summary>
		/// The IVsUIShell object.
		/// </summary>
		IVsUIShell uiShell;

		public void Initialize(AddIn addin, DTE2 dte)
		{
			this.dte = dte;
			// The UI shell is resolved through the package integration service, so Create must not
			// run before Initialize.
			uiShell = (IVsUIShell)ServiceManager.GetService<IPackageIntegration>().GetService<SVsUIShell>();
		}

		public ISsmsToolWindow Create(Type type, string guid, string title, System.Drawing.Bitmap image)
		{
			// Repeat calls ignore their type, guid, title and image and hand back the first
			// window.
			if (toolWindow != null)
				return toolWindow;

			Guid clsid = new Guid(guid);
			Guid rguidPersistenceSlot = Guid.Empty;
			int[] pwpos = new int[1] { 0 };
			IVsWindowFrame windowFrame = null;
			Guid packageGuid = Guid.Empty;

			// The pane is built before the shell call, so it exists even when window creation
			// fails.
			var pane = CreateToolWindowPane(type, guid);

			try
			{
				// Any failing HRESULT throws here, leaving windowFrame null; the catch below still
				// wraps that null frame with the pane.
				ErrorHandler.ThrowOnFailure(uiShell.CreateToolWindow((uint)__VSCREATETOOLWIN.CTW_fMultiInstance, 0, pane, ref rguidPersistenceSlot, ref clsid, ref packageGuid, null, title, pwpos, out windowFrame));
				if (image != null)
				{
					// GetHbitmap creates a new GDI bitmap for the tab picture on every call.
					VsShellUtilities.GetWindowObject(windowFrame).SetTabPicture(image.GetHbitmap());
				}
				// The frame is switched to an MDI child and shown, so the window opens as a
				// document tab.
				windowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, VSFRAMEMODE.VSFM_MdiChild);
				windowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_WindowState, VSWINDOWSTATE.VSWS_Normal);
			}
			catch
			{
				// loading of tool windows is a fail-safe process
			}

			return toolWindow = new SsmsToolWindow(windowFrame, pane);
		}

		/// <summary>
		/// Create a pane for a windows of specified type and guid.
		/// </summary>
		/// <param name="controlType">The type of the pane.</param>
		/// <param name="guid">The guid of the new windows.</param>
		private object CreateToolWindowPane(Type controlType, string guid)
		{
			// The type must have a public parameterless constructor; the guid argument is not
			// used.
			return Activator.CreateInstance(controlType);
		}
	}
}
