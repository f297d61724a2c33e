/*
 * Builds and hosts the embedded code editor used for procedure templates. CreateEditor makes a
 * default editor, adjusts it through optional properties and attaches a new language source.
 * ConfigureEditor then docks the editor into a host panel, and callers run the two methods in that
 * order.
 */
using Devart.Shell;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    static class TemplateEditorHelper
    {
        public static ICodeEditor CreateEditor(IIocContainer c)
        {
            var editor =
                (ICodeEditor)
                ServiceManager.TextEditors.CreateEditor(
                    TextEditorType.Default);
            var target = editor;

            // Each setting is applied only if the editor reports that it supports it; any other
            // setting is skipped without error.
            SetPropertyOnTarget(target, "Inplaced", true);
            SetPropertyOnTarget(target, "AllowSplit", false);
            SetPropertyOnTarget(target, "GutterVisible", false);
            SetPropertyOnTarget(target, "AllowLineBookmarks", true);
            SetPropertyOnTarget(target, "BorderVisible", false);

            var source =
                ServiceManager.GetService<Devart.SytaTor.ILanguageService>().
                    CreateSource();

            source.Moniker = "DCD7C0CF-739B-4FE1-A7B1-A122595E3149";

            editor.Source = source;

            return editor;
        }

        public static void ConfigureEditor(ICodeEditor editor, System.Windows.Forms.Control panel)
        {
            // The editor must also be a WinForms Control, or this cast throws.
            System.Windows.Forms.Control ctrl = (System.Windows.Forms.Control)editor;
            ctrl.Dock = System.Windows.Forms.DockStyle.Fill;

            panel.Controls.Add(ctrl);
        }

        private static void SetPropertyOnTarget(ICodeEditor target, string key, object value)
        {
            // The editor must implement IPropertyProvider, or this cast throws before any support
            // check runs.
            var propertyProvider = (IPropertyProvider)target;

            if (propertyProvider.IsPropertySupported(key)) propertyProvider.SetProperty(key, value);
        }
    }
}
