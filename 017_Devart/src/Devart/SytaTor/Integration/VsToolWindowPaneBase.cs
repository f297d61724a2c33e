using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.SytaTor.Integration
{
	/// <summary>
	/// Tool window host pane.
	/// </summary>
	public class VsToolWindowPaneBase : ToolWindowPane, IOleCommandTarget
	{
		/// <summary>
		/// User control instance.
		/// </summary>
		protected IToolWindow toolWindow;

		/// <summary>
		/// GetKeyState sets the high bit (0x8000) while the key is held down.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern ushort GetKeyState(int virtKey);

		/// <summary>
		/// When true, WM_CONTEXTMENU messages are swallowed in PreProcessMessage.
		/// </summary>
		protected bool blockContextMenu = true;

		/// <summary>
		/// Create a new instance of the WindowPane class.
		/// </summary>
		public VsToolWindowPaneBase()
			: base(null)
		{
		}
		
		protected override void Initialize()
		{
			// The hosted tool window is looked up by this pane's GUID attribute, so each subclass
			// needs a unique Guid.
			toolWindow = ServiceManager.Windows.FindToolWindow(this.GetType().GUID);
			base.Initialize();
		}

		/// <summary>
		/// Returns a <see cref="T:System.Windows.Forms.IWin32Window"></see> that provides access to the user control
		/// </summary>
		/// <returns>
		/// User control instance.
		/// </returns>
		public override IWin32Window Window
		{
			get
			{
				// Any failure to get the hosted control falls through to an empty placeholder
				// control, so the shell never receives null.
				if (toolWindow != null)
				{
					try
					{
						Control control = toolWindow.HostedControl;
						if (control != null)
							return control;
					}
					catch
					{
					}
				}
				// A new empty control is returned on every call until a hosted control is
				// available.
				return new Control();
			}
		}

		/// <summary>
		/// Occurs when a User Control is created.
		/// </summary>
		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			if (toolWindow != null)
			{
				// update tool window caption after restarting visual studio 
				Caption = toolWindow.Caption;

				// update selected object 
				// this will call RefreshSelectedObject->OnUIObjectUpdated->OnSelect
				object obj = toolWindow.SelectedObject;
				// Setting a different object and then the original forces the selection-change
				// handlers to run even when the selection is unchanged.
				toolWindow.SelectedObject = this.Frame;
				toolWindow.SelectedObject = obj;
				obj = null;
			}
		}

		/// <summary>
		/// Handles the pre process message event.
		/// </summary>
		/// <param name="m">The Message object representing the Windows message that is to be processed.</param>
		/// <returns>
		/// A bool indicating if the message should be preprocessed.
		/// </returns>
		protected override bool PreProcessMessage(ref Message m)
		{
			// block context menu in data view
			if (m.Msg == 0x7b && blockContextMenu)
				return true;   

			// invoke IntelliSense
			if (m.Msg == 0x100 && (int)m.WParam == 9)
			{
				// skip context menu
				if (((GetKeyState(17) & 0x8000) != 0) || // VK_CONTROL 
					((GetKeyState(162) & 0x8000) != 0) || // VK_LCONTROL 
					((GetKeyState(163) & 0x8000) != 0))   // VK_RCONTROL 
				{
					// return to grid;
					return false;
				}
			}

			// standard
			if (base.PreProcessMessage(ref m))
				return true;

			// cancel editing
			if (m.Msg == 0x100 && (int) m.WParam == 27)
			{
				// Escape counts as handled only when the hosted control reports that it processed
				// it.
				return toolWindow != null && (toolWindow.HostedControl != null && toolWindow.HostedControl.PreProcessMessage(ref m));
			}

			return false;
		}

		/// <summary>
		/// Called by the shell to translate the particular commands targeted at this object into the native Windows operating system OLECMD structure that serves as the object's persistent representation.
		/// </summary>
		/// <returns>
		/// A result code of OLECMDERR_E_UNKNOWNGROUP indicates that the groupGuid value was not recognized; it should be returned when groupGuid was not null and did not match any of the IOleCommandTarget objects this object supports.
		/// </returns>
		/// <param name="pguidCmdGroup">Unique identifier of the command group; 
		/// can be null to specify the default group.</param>
		/// <param name="cCmds">Number of elements in the array pointed to by prgCmds.</param>
		/// <param name="prgCmds">A caller-allocated array of OLECMD structures that indicate the commands for which the caller needs status information. 
		/// This method fills the cmdf member of each structure with values taken from the OLECMDF enumeration.</param>
		/// <param name="pCmdText">A pointer to an OLECMDTEXT structure in which to return name and/or status information of a single command. 
		/// Can be null to indicate that the caller does not need this information.</param>
		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			// -2147221244 is OLECMDERR_E_NOTSUPPORTED (0x80040104), returned when no command
			// target is available.
			int result = -2147221244;

			IVsCommandService cmdService = ServiceManager.Commands as IVsCommandService;
			if (cmdService != null)
			{
				ICommandTarget internalTarget = null;
				// toolWindow is dereferenced without a null check, so a pane whose lookup found
				// nothing throws here.
				if (toolWindow.IsControlCreated)
					internalTarget = toolWindow.HostedControl as ICommandTarget;
				if (internalTarget != null)
					result = cmdService.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, internalTarget);
			}

			return result;
		}

		/// <summary>
		/// Called by the shell to execute the specified OLECMD.
		/// </summary>
		/// <returns>
		/// If the method succeeds, it returns S_OK. Otherwise, the Shell.Interop.OleConstants.OLECMDERR_E_UNKNOWNGROUP error code may be returned if groupGuid was not null and did not match any of the OLE command target objects this object supports.
		/// </returns>
		/// <param name="pguidCmdGroup">Unique identifier of the command group; can be null to specify the default group.</param>
		/// <param name="nCmdID">The identifier of the command to execute; defined by the command group.</param>
		/// <param name="nCmdexecopt">Values taken from the Shell.Interop.OLECMDEXECOPT enumeration that describe how the object should execute the command.</param>
		/// <param name="pvaIn">A pointer to a VARIANTARG structure containing input arguments. 
		/// Can be null.</param>
		/// <param name="pvaOut">A pointer to a VARIANTARG structure to receive command output. 
		/// Can be null.</param>
		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			// Same fallback code as QueryStatus: the command is not supported unless the hosted
			// control accepts it.
			int result = -2147221244;

			IVsCommandService cmdService = ServiceManager.Commands as IVsCommandService;
			if (cmdService != null)
			{
				ICommandTarget internalTarget = null;
				if (toolWindow.IsControlCreated)
					internalTarget = toolWindow.HostedControl as ICommandTarget;
				if (internalTarget != null)
					result = cmdService.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, internalTarget);
			}

			return result;
		}
	}
}
