/*
 * Puts the code window's WPF element into the ElementHost host control. The code window is used as
 * a UI element pane, sited with the service provider, and asked to create its element, which
 * becomes the host's child.
 */
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Devart.SytaTor.Integration.SSMS19
{
    class EditorImplementation : CoreEditorImplementation
    {
        public EditorImplementation(Control host, DTE2 application, Guid guid)
            : base(host, application, guid)
        {
        }

        protected override void AssignEditorParent(IVsCodeWindow codeWindow)
        {
            IVsUIElementPane pane = codeWindow as IVsUIElementPane;
            // The site is set before the pane is created. A failing HRESULT at either step throws
            // before the host is changed.
            ErrorHandler.ThrowOnFailure(pane.SetUIElementSite(serviceProvider));

            object element;
            ErrorHandler.ThrowOnFailure(pane.CreateUIElementPane(out element));

            ((ElementHost)hostControl).Child = (FrameworkElement)element;
        }
    }
}
