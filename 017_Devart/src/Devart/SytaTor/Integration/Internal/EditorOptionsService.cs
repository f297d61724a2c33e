/*
 * Reads and writes editor options of a Visual Studio text view by option id, through an ITextView
 * obtained from the given IVsTextView. Any exception from the option store is passed to the tracer
 * and swallowed rather than rethrown.
 */
using System;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using Devart.SytaTor.Integration;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration.Internal
{
    internal sealed class EditorOptionsService : IEditorOptionsService
    {
        private readonly ITextView wpfTextView;

        public EditorOptionsService(IVsTextView textView)
        {
            wpfTextView = Accessor.Get<ITextView>(textView, "WpfTextView");
        }

        public void SetOption<T>(string optionId, T value)
        {
            try
            {
                wpfTextView.Options.SetOptionValue(optionId, value);
            }
            catch (Exception exception)
            {
                Devart.Shell.Common.Tracer.WriteException(exception);
            }
        }

        public T GetOption<T>(string optionId)
        {
            try
            {
                return wpfTextView.Options.GetOptionValue<T>(optionId);
            }
            catch (Exception exception)
            {
                Devart.Shell.Common.Tracer.WriteException(exception);
                // A failed read yields the type's default, e.g. 0 for int, false for bool or null
                // for string.
                return default(T);
            }
        }
    }
}
