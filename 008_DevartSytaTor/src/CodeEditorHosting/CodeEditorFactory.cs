/*
 * Creates a standard text editor from the shell services, applies optional display settings and a
 * language source with a fixed moniker, and docks it to fill a parent control.
 */
using System.Data.Common;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Devart.Shell;
using Devart.SytaTor;

namespace CodeEditorHosting
{
    internal static class CodeEditorFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
public static ICodeEditor CreateConfiguredEditor(IIocContainer container)
{
// The cast throws InvalidCastException if the created editor does not implement ICodeEditor.
var result = (ICodeEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.Standard);
 // Each setting goes through the support check, so an editor without that property skips it.
 SetPropertyIfSupported(result, "Inplaced", true);
 SetPropertyIfSupported(result, "AllowSplit", false);
 SetPropertyIfSupported(result, "GutterVisible", false);
 SetPropertyIfSupported(result, "AllowLineBookmarks", true);
 SetPropertyIfSupported(result, "BorderVisible", false);
{
var source = ServiceManager.GetService<ILanguageService>().CreateSource();
source.Moniker = "DCD7C0CF-739B-4FE1-A7B1-A122595E3149";
result.Source = source;
}

 return result;
}

[MethodImpl(MethodImplOptions.NoInlining)]
public static void DockEditorInControl(ICodeEditor editor, Control parent)
{
// The editor must also be a WinForms Control, or this cast throws.
var editorControl = (Control) editor;
 editorControl.Dock = DockStyle.Fill;
 parent.Controls.Add(editorControl);
}

[MethodImpl(MethodImplOptions.NoInlining)]
static void SetPropertyIfSupported(ICodeEditor editor, string propertyName, object value)
{
// An unsupported property is skipped silently, with no error and no fallback value.
if (editor.IsPropertySupported(propertyName)) editor.SetProperty(propertyName, value);
}

    }
}
