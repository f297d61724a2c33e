/*
 * Connects the input-file setting of a data-import command line to the command-line settings
 * editor. It reads and writes InputFile on the model's parameters, and it lets the user pick the
 * file through an open-file dialog limited to the supported import formats.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Devart.SytaTor.DataImport.ConsoleMode;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.DataImport.CommadLineSettingsEditor
{
  internal class InputFileAttributeDialogValueConverter : IAttributeDialogValueConverter
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
    {
      // The cast assumes the model holds DataImportCommandLineParameters; any other parameter type
      // throws InvalidCastException.
      DataImportCommandLineParameters data = (DataImportCommandLineParameters)model.Parameters;

      // List order sets the order of the dialog's file-type choices, with the match-any-file
      // filter last.
      List<string> types = new List<string>() {
        DataWizard.GetFilterForType(FileFormats.Text),
        DataWizard.GetFilterForType(FileFormats.Xml),
        DataWizard.GetFilterForType(FileFormats.Excel),
        DataWizard.GetFilterForType(FileFormats.Excel2007),
        DataWizard.GetFilterForType(FileFormats.Access),
        DataWizard.GetFilterForType(FileFormats.Dbf),
        DataWizard.GetFilterForType(FileFormats.Csv),
        Devart.Shell.GlossaryRes.AnyFileFilter
      };

      // Joining with "|" forms one dialog Filter string of description|pattern pairs; the current
      // InputFile is passed as the dialog's starting value.
      return CmdSettingsEditorUtils.GetOpenFileDialogValue(out newValue, data.InputFile,string.Join("|", types));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object GetValueFromModel(CmdEditorBuilderModel model)
    {
      return ((DataImportCommandLineParameters)model.Parameters).InputFile;
    }

    /// <summary>
    /// The "as string" cast stores null for a non-string value instead of throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetValueToModel(CmdEditorBuilderModel model, object value)
    {
      ((DataImportCommandLineParameters)model.Parameters).InputFile = value as string;
    }
  }
}
