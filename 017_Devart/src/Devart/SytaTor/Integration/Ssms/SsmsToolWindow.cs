/*
 * Pairs a Visual Studio window frame with its pane object: Activate shows the frame and GetView
 * returns the pane as an add-in view.
 */
using Devart.SytaTor.Integration.Interfaces;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.SytaTor.Integration.Ssms
{
    /// <summary>
    /// Wrapper для IVsWindowFrame и ISsmsToolWindowPane
    /// </summary>
    internal class SsmsToolWindow : ISsmsToolWindow
    {
        private IVsWindowFrame frame;
        private object pane;

        public SsmsToolWindow(IVsWindowFrame frame, object pane)
        {
            this.frame = frame;
            this.pane = pane;
        }

        public void Activate()
        {
            frame.Show();
        }

        public IAddinView GetView()
        {
            // The pane must implement IAddinView, or this cast throws InvalidCastException.
            return (IAddinView)pane;
        }
    }
}
