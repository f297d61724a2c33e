/*
 * Links the TemplateFile setting of the data export command-line parameters to an editor
 * attribute: it reads and writes that value through the model, and gets a new one from
 * CmdSettingsEditorUtils.GetOpenFileDialogValue, which is given the current path and a file
 * filter.
 */
using System;
using Devart.Common;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using DataExport.ConsoleMode;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
    public class TemplateAttributeDialogValueConverter : IAttributeDialogValueConverter
    {
        public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
        {
            // model.Parameters must be a DataExportCommandLineParameters, as in the other two
            // methods; any other type throws InvalidCastException here.
            DataExportCommandLineParameters parameters = (DataExportCommandLineParameters) model.Parameters;
            return CmdSettingsEditorUtils.GetOpenFileDialogValue(out newValue, parameters.TemplateFile, DbStringsRes.DataExportFileFilter);
        }

        public object GetValueFromModel(CmdEditorBuilderModel model)
        {
            return ((DataExportCommandLineParameters)model.Parameters).TemplateFile;
        }

        /// <summary>
        /// Null or any non-string value sets TemplateFile to null, because the as cast yields null
        /// instead of throwing.
        /// </summary>
        public void SetValueToModel(CmdEditorBuilderModel model, object value)
        {
            ((DataExportCommandLineParameters)model.Parameters).TemplateFile = value as String;
        }
    }
}
