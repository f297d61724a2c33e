using System;
using System.Runtime.InteropServices;
using Devart;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.SytaTor.Integration.Ssms
{
	/// <summary>
	/// IOleCommandTarget implementation that intercept messages to sytaTor Integration package.
	/// </summary>
	internal class IOleCommandTargetWithIntegrationService : IOleCommandTarget
	{
		/// <summary>
		/// Receives every command that the integration module does not claim.
		/// </summary>
		private IOleCommandTarget internalTarget;
		private IIntegrationModule integrationService;
		
		public IOleCommandTargetWithIntegrationService(IOleCommandTarget internalTarget, IIntegrationModule integrationService)
		{
			Guard.ArgumentNotNull(internalTarget, nameof(internalTarget));
			this.internalTarget = internalTarget;
			// integrationService is not guarded, so a null module throws on the first command.
			this.integrationService = integrationService;
		}

		private OLECMDF ConvertIntegrationCommandStatusToOLECMDF(IntegrationCommandStatus status)
		{
			var cmdStatus = (OLECMDF)0;
			if (status.HasFlag(IntegrationCommandStatus.Visible))
				cmdStatus |= OLECMDF.OLECMDF_SUPPORTED;
			if (status.HasFlag(IntegrationCommandStatus.Enabled))
				cmdStatus |= OLECMDF.OLECMDF_ENABLED;
			if (status.HasFlag(IntegrationCommandStatus.Checked))
				cmdStatus |= OLECMDF.OLECMDF_LATCHED;
			if (status.HasFlag(IntegrationCommandStatus.Defaulted))
				cmdStatus |= OLECMDF.OLECMDF_NINCHED;
			if (status.HasFlag(IntegrationCommandStatus.Invisible))
				cmdStatus |= OLECMDF.OLECMDF_INVISIBLE;

			return cmdStatus;
		}

		private bool IsSupportedCommand(IVsCommand command)
		{
			return this.integrationService.IsSupportedCommand(command);
		}

		private int HandleExec(IVsCommand command)
		{
			try
			{
				// Module failures are reported and swallowed, so Exec still reports S_OK to the
				// shell.
				this.integrationService.InvokeCommand(command);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(integrationService, ex);
			}

			return VSConstants.S_OK;
		}

		private int HandleQueryStatus(IVsCommand command, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			var status = IntegrationCommandStatus.None;
			// The current rgwz text, bounded by cwActual and cwBuf, seeds the module's value.
			string commandText = null;
			if (pCmdText != IntPtr.Zero)
			{
				var cmdText = (OLECMDTEXT) Marshal.PtrToStructure(pCmdText, typeof(OLECMDTEXT));
				int count = (int) Math.Min(cmdText.cwActual, cmdText.cwBuf);
				commandText = Marshal.PtrToStringUni(pCmdText + (int) Marshal.OffsetOf(typeof(OLECMDTEXT), "rgwz"), count).TrimEnd('\0');
			}
			this.integrationService.UpdateCommand(command, ref status, ref commandText);

			// Only the first OLECMD is filled, even when cCmds is greater than one.
			prgCmds[0].cmdf = (uint)ConvertIntegrationCommandStatusToOLECMDF(status);

			IOleCommandTargetWithIntegrationService.SetCommandText(pCmdText, commandText);
			return VSConstants.S_OK;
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
		/// <param name="pvaIn">A pointer to a VARIANTARG structure containing input arguments. Can be null.</param>
		/// <param name="pvaOut">A pointer to a VARIANTARG structure to receive command output. Can be null.</param>
		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			try
			{
				var command = new IdentifiedCommand(pguidCmdGroup, nCmdID);

				if (IsSupportedCommand(command))
				{
					return HandleExec(command);
				}

				return internalTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
				// -1 is returned as a generic failure HRESULT after the exception has been
				// reported.
				return -1;
			}
		}

		/// <summary>
		/// Called by the shell to translate the particular commands targeted at this object into the native Windows operating system OLECMD structure that serves as the object's persistent representation.
		/// </summary>
		/// <returns>
		/// A result code of OLECMDERR_E_UNKNOWNGROUP indicates that the groupGuid value was not recognized; it should be returned when groupGuid was not null and did not match any of the IOleCommandTarget objects this object supports.<br /></returns>
		/// <param name="pguidCmdGroup">Unique identifier of the command group; can be null to specify the default group.</param>
		/// <param name="cCmds">Number of elements in the array pointed to by prgCmds.</param>
		/// <param name="prgCmds">A caller-allocated array of OLECMD structures that indicate the commands for which the caller needs status information. This method fills the cmdf member of each structure with values taken from the OLECMDF enumeration.</param>
		/// <param name="pCmdText">A pointer to an OLECMDTEXT structure in which to return name and/or status information of a single command. Can be null to indicate that the caller does not need this information.</param>
		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			try
			{
				// Support is decided by the first command only; the whole batch then goes to one
				// handler.
				uint commandId = prgCmds[0].cmdID;
				var command = new IdentifiedCommand(pguidCmdGroup, commandId);
				if (IsSupportedCommand(command))
				{
					return HandleQueryStatus(command, prgCmds, pCmdText);
				}

				return this.internalTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
				return -1;
			}
		}

		private static void SetCommandText(IntPtr pCmdText, string somethingText)
		{
			if (pCmdText == IntPtr.Zero || somethingText == null)
				return;

			var cmdText = (OLECMDTEXT) Marshal.PtrToStructure(pCmdText, typeof(OLECMDTEXT));
			char[] ca = somethingText.ToCharArray();
			var t1 = Marshal.OffsetOf(typeof(OLECMDTEXT), "rgwz");
			var t2 = Marshal.OffsetOf(typeof(OLECMDTEXT), "cwActual");
			// One slot is reserved for the terminator; for example, cwBuf 10 with a 20-character
			// text copies 9 characters plus the null.
			int length = Math.Min((int) cmdText.cwBuf - 1, ca.Length);
			Marshal.Copy(ca, 0, pCmdText + (int) t1, length);
			// Characters are UTF-16, so the byte offset is length*2.
			Marshal.WriteInt16(pCmdText + (int) t1 + length*2, 0); // Null-terminated.
			// cwActual counts the terminator as well.
			Marshal.WriteInt32(pCmdText + (int) t2, length + 1);
		}
	}
}
