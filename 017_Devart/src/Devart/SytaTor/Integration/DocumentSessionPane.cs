/*
 * Declares a tool window pane with a fixed GUID; it adds no members to VsToolWindowPaneBase.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration
{
    [Guid("4307087B-0DE9-4AC0-8497-06A6A6D34BBE")]
    public class DocumentSessionPane : VsToolWindowPaneBase
    {
    }
}
