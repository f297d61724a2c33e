/*
 * Registers the document-style tool window for finding invalid objects with the shell, bound to
 * the SQL Server provider.
 */
using System.Windows.Forms;
using Devart.Common;
using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.FindInvalidObjects
{
    [ToolWindow(Id = "613C2FBF-E7E2-4D3D-92FF-EB3A403AFF41", ImageId = 4300,
        Name = "FindInvalidObjectsToolWindow", Style = ToolWindowStyle.Document,
        Resource = typeof(FindInvalidObjectsSR), Feature = "FindInvalidObjects")]
    internal class FindInvalidObjectsSqlServerToolWindow : FindInvalidObjectsToolWindow
    {
        /// <summary>
        /// Passing Constants.SqlProviderId lets the shared base window work against SQL Server
        /// connections.
        /// </summary>
        public FindInvalidObjectsSqlServerToolWindow()
            : base(Constants.SqlProviderId)
        {
        }
    }
}
