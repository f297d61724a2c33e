/*
 * Builds the attribute tree for the data-export command-line editor and answers the base builder's
 * questions per attribute key: display name, value editor, input state, initial enabled state and
 * dependency. BuildAttributesViewModel fixes the keys and their nesting, and every other override
 * matches on the same key strings, so renaming a key means changing it everywhere. The overrides
 * cast Model.Parameters to DataExportCommandLineParameters, which relies on the model that
 * InitializeModel creates.
 */
using System.Collections.Generic;
using Devart.Shell;
using DataExport.ConsoleMode;
using DataImportWizards;
using Devart.SytaTor;
using static Devart.SytaTor.DataExportImportSR;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	public class DataExportCmdEditorBuilder : CmdEditorBuilder
	{
		public DataExportCmdEditorBuilder(IIocContainer container, DataExportCommandLineParameters parameters) : base(container, parameters)
		{
		}

		/// <summary>
		/// Root word of the generated command, the same word GetCmdText in the model puts first in
		/// its attribute list.
		/// </summary>
		public override string MainAttributeName => "dataexport";

		protected override IList<CmdAttributeViewModel> BuildAttributesViewModel()
		{
			// The top-level list order is kept as given. "start" and "length" are children of
			// "range", and "singlefile" is a child of "outputfile", each receiving its parent as
			// the second argument.
			List<CmdAttributeViewModel> attributes = new List<CmdAttributeViewModel>();
			attributes.Add(GetAttributeViewModel("templatefile", null, false, true));
			attributes.Add(GetAttributeViewModel("connection", null, false, true));
			attributes.Add(GetAttributeViewModel("password", null, false, true));
			attributes.Add(GetAttributeViewModel("table", null, false, true));
			CmdAttributeViewModel sourceRange;
			attributes.Add(sourceRange = GetAttributeViewModel("range", null, true, true));
			sourceRange.Add(GetAttributeViewModel("start", sourceRange, false, false));
			sourceRange.Add(GetAttributeViewModel("length", sourceRange, false, false));

			CmdAttributeViewModel output;
			attributes.Add(output = GetAttributeViewModel("outputfile", null, true, true));
			output.Add(GetAttributeViewModel("singlefile", output, false, true));
			attributes.Add(GetAttributeViewModel("outputtable", null, false, true));
			attributes.Add(GetAttributeViewModel("errormode", null, false, true));

			return attributes;
		}

		/// <summary>
		/// Only the two range bounds get a checker, and it returns true only while Range is
		/// RangeType.Range. It reads the parameters object captured here, not its own argument, and
		/// every other key gets null.
		/// </summary>
		protected override AttributeDependebcyCheker GetAttributeDependencyCheker(string attributeKey)
		{
			DataExportCommandLineParameters dataExportCommandLineParameters = (DataExportCommandLineParameters)Model.Parameters;
			if (attributeKey == "start" || attributeKey == "length")
			{
				return new AttributeDependebcyCheker((parameters) =>
				{
					return dataExportCommandLineParameters.Range == RangeType.Range;
				});
			}

			return null;
		}

		/// <summary>
		/// True for the template file, the output file and both range bounds, and false for every
		/// other key, including keys not listed here.
		/// </summary>
		protected override bool GetAttributeInputState(string attributeKey)
		{
			if (attributeKey == "templatefile" ||
			    attributeKey == "outputfile" ||
			    attributeKey == "start" ||
			    attributeKey == "length")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps each key to its localized caption, and unknown keys fall back to the base builder.
		/// </summary>
		protected override string GetAttributeName(string attributeKey)
		{
			switch (attributeKey)
			{
				case "templatefile":
					return DataExportCmdSettingsEditor_TemplateFile;
				case "connection":
					return DataExportCmdSettingsEditor_Connection;
				case "password":
					return DataExportCmdSettingsEditor_Password;
				case "table":
					return DataExportCmdSettingsEditor_SourceTable;
				case "range":
					return DataExportCmdSettingsEditor_Range;
				case "start":
					return DataExportCmdSettingsEditor_RangeStartIndex;
				case "length":
					return DataExportCmdSettingsEditor_RangeLenght;
				case "outputfile":
					return DataExportCmdSettingsEditor_OutputFile;
				case "singlefile":
					return DataExportCmdSettingsEditor_SingleFile;
				case "outputtable":
					return DataExportCmdSettingsEditor_TargetTable;
				case "errormode":
					return DataExportCmdSettingsEditor_ErrorHandlingMode;
				default:
					return base.GetAttributeName(attributeKey);
			}
		}

		/// <summary>
		/// Template, connection, output file and single file get dialog-backed editors, range and
		/// error mode get fixed choice lists, and the rest get plain values. Each call creates a
		/// new converter, and an unknown key gets null.
		/// </summary>
		protected override CmdAttributeValueViewModel GetAttributeValueViewModel(string attributeKey)
		{
			switch (attributeKey)
			{
				case "templatefile":
					return new CmdAttributeDialogValueViewModel(Model, new TemplateAttributeDialogValueConverter());
				case "connection":
					return new CmdAttributeDialogValueViewModel(Model, new ConnectionAttributeDialogValueConverter());
				case "password":
					return new CmdAttributeValueViewModel(Model, new PasswordAttributeValueConverter());
				case "table":
					return new CmdAttributeValueViewModel(Model, new SourceTableAttributeValueConverter());
				case "range":
					return new CmdAttributeEnumerableValueViewModel(Model, new RangeAttributeEnumerableValueConverter());
				case "start":
					// Both bounds share one converter class, and the RangeAttributeType argument
					// selects Start or Length.
					return new CmdAttributeValueViewModel(Model, new RangeValuesAttributeValueConverter(RangeAttributeType.Start));
				case "length":
					return new CmdAttributeValueViewModel(Model, new RangeValuesAttributeValueConverter(RangeAttributeType.Length));
				case "outputfile":
					return new CmdAttributeDialogValueViewModel(Model, new OutputFolderDialogValueConverter());
				case "singlefile":
					return new CmdAttributeDialogValueViewModel(Model, new SingleFileAttributeDialogValueConverter());
				case "outputtable":
					return new CmdAttributeValueViewModel(Model, new TargetTableAttributeValueConverter());
				case "errormode":
					return new CmdAttributeEnumerableValueViewModel(Model, new ErrorModeAttributeEnumerableValueConverter());
				default:
					return null;
			}
		}

		/// <summary>
		/// Swaps in the export-specific model so command text comes from the data-export generator.
		/// A parameters object of another type throws InvalidCastException.
		/// </summary>
		protected override void InitializeModel(BaseCommandLineParameters parameters)
		{
			Model = new DataExportCmdEditorBuilderModel(Container, (DataExportCommandLineParameters)parameters);
		}

		/// <summary>
		/// An attribute starts enabled when the parameters already hold a value for it: a non-empty
		/// string, a non-null connection, or a range other than RangeType.All. Range bounds and
		/// error mode always start enabled, and unknown keys defer to the base builder.
		/// </summary>
		protected override bool GetAttributeEnabledStatus(string attributeKey)
		{
			DataExportCommandLineParameters dataExportCommandLineParameters = (DataExportCommandLineParameters)Model.Parameters;

			switch (attributeKey)
			{
				case "templatefile":
					return !string.IsNullOrEmpty(dataExportCommandLineParameters.TemplateFile);
				case "connection":
					return dataExportCommandLineParameters.Connection != null;
				case "password":
					return !string.IsNullOrEmpty(dataExportCommandLineParameters.Password);
				case "table":
					return !string.IsNullOrEmpty(dataExportCommandLineParameters.SourceTables);
				case "range":
					return dataExportCommandLineParameters.Range != RangeType.All;
				case "start":
				case "length":
					return true;
				case "outputfile":
					return !string.IsNullOrEmpty(dataExportCommandLineParameters.OutputFolder);
				case "singlefile":
					return !string.IsNullOrEmpty(dataExportCommandLineParameters.SingleFile);
				case "outputtable":
					return !string.IsNullOrEmpty(dataExportCommandLineParameters.TargetTable);
				case "errormode":
					return true;
				default:
					return base.GetAttributeEnabledStatus(attributeKey);
			}
		}
	}
}
