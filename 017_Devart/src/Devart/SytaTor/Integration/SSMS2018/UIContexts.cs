/*
 * Keeps the debug UI context Guid both as a constant string and as a Guid, and resolves the
 * matching UIContext.
 */
using Microsoft.VisualStudio.Shell;
using System;

namespace Devart.SytaTor.Integration.SSMS2018
{
	public static class UIContexts
	{
		public const string DebugContextIdString = "{5370EC13-1246-49D4-902E-A1D685FD4CC4}";
		public static readonly Guid DebugContextId = new Guid(DebugContextIdString);
		public static UIContext DebugContext
		{
			get
			{
				// The lookup runs on every get; nothing is cached here.
				return UIContext.FromUIContextGuid(DebugContextId);
			}
		}
	}
}
