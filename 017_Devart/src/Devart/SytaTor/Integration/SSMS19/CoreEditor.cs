/*
 * Adapts the core editor for SSMS19. The editor is hosted in a WPF ElementHost whose control
 * accepts every character as input. The WordWrap property is mapped onto the text view's word wrap
 * option before the property goes on to the base class.
 */
using EnvDTE80;
using Microsoft.VisualStudio.Text.Editor;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Devart.SytaTor.Integration.SSMS19
{
    class CoreEditor : CoreEditorBase
    {
        public CoreEditor(DTE2 application, Guid guid)
            : base(application, guid)
        {
        }

        protected override Control CreateHostControl()
        {
            // EditorImplementation casts its host control to ElementHost, so the control created
            // here must stay an ElementHost.
            return new ElementHostEx();
        }

        public override void SetProperty(string name, object value)
        {
            if (name == "WordWrap")
            {
                // True turns on wrapping with visible glyphs and auto indent, and false turns
                // wrapping off. Any value that is not a bool makes the cast throw.
                coreEditor.TextView.SetOption<WordWrapStyles>("TextView/WordWrapStyle",
                    (bool)value
                        ? WordWrapStyles.WordWrap | WordWrapStyles.VisibleGlyphs | WordWrapStyles.AutoIndent
                        : WordWrapStyles.None);
            }

            // The base still receives every property, WordWrap included.
            base.SetProperty(name, value);
        }

        protected override CoreEditorImplementation CreateEditorImplementation(Control hostControl, DTE2 application, Guid guid)
        {
            return new EditorImplementation(hostControl, application, guid);
        }

        private class ElementHostEx : ElementHost
        {
            protected override bool IsInputChar(char charCode)
            {
                // Returning true for every character makes Windows Forms treat keys as input
                // instead of dialog characters, so they reach the hosted WPF editor.
                return true;
            }
        }
    }
}
