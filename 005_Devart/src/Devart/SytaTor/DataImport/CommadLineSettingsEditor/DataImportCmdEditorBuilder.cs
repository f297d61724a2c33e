/*
 * Sets up the command-line settings editor for data import. The builder lists the attributes, with
 * inputtable nested under inputfile. It gives each attribute a localized label, a value view model
 * backed by a converter, and a starting enabled state read from the current parameters. The model
 * turns the enabled attributes into command text through DataImportCommandLineGenerator, which it
 * creates with the same parameters object it was given.
 */
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;
using Devart.Shell;
using System.Collections.Generic;
using System.Linq;
using DataImportWizards;
using Devart.SytaTor.CompoundFile;
using Devart.SytaTor.DataImport.ConsoleMode;
using System.Windows;

namespace Devart.SytaTor.DataImport.CommadLineSettingsEditor
{
	public class DataImportCmdEditorBuilder : CmdEditorBuilder
	{
		public DataImportCmdEditorBuilder(IIocContainer container, Devart.SytaTor.DataImport.ConsoleMode.DataImportCommandLineParameters parameters) :
			base(container, parameters)
		{
		}
		public override string MainAttributeName => "dataimport";
		/// <summary>
		/// The list is kept in the order built here. "create" is added but gets no value view
		/// model, so it is only switched on or off.
		/// </summary>
		protected override IList<CmdAttributeViewModel> BuildAttributesViewModel()
		{
			var result = new List<CmdAttributeViewModel>();
			result.Add(GetAttributeViewModel("templatefile", null));
			result.Add(GetAttributeViewModel("connection", null));
			result.Add(GetAttributeViewModel("password", null));
			var inputFileViewModel = GetAttributeViewModel("inputfile", null);
			result.Add(inputFileViewModel);
			inputFileViewModel.Add(GetAttributeViewModel("inputtable", inputFileViewModel));
			result.Add(GetAttributeViewModel("table", null));
			result.Add(GetAttributeViewModel("errormode", null));
			result.Add(GetAttributeViewModel("create", null));
			return result;
		}
		protected override void InitializeModel(BaseCommandLineParameters parameters) => Model = new DataImportCmdEditorBuilderModel(Container, (Devart.SytaTor.DataImport.ConsoleMode.DataImportCommandLineParameters)parameters);
		/// <summary>
		/// Only the two file attributes answer true; every other key, unknown ones included,
		/// answers false.
		/// </summary>
		protected override bool GetAttributeInputState(string attributeKey)
		{
			if (attributeKey == "inputfile" || attributeKey == "templatefile")
				return true;
			return false;
		}
		protected override string GetAttributeName(string attributeKey)
		{
			switch (attributeKey)
			{
				case "inputfile":
					return DataExportImportSR.DataImportCmdSettingsEditor_InputFile;
				case "connection":
					return DataExportImportSR.DataImportCmdSettingsEditor_Connection;
				case "password":
					return DataExportImportSR.DataImportCmdSettingsEditor_Password;
				case "create":
					return DataExportImportSR.DataImportCmdSettingsEditor_CreateTable;
				case "table":
					return DataExportImportSR.DataImportCmdSettingsEditor_TargetTable;
				case "inputtable":
					return DataExportImportSR.DataImportCmdSettingsEditor_SourceTable;
				case "templatefile":
					return DataExportImportSR.DataImportCmdSettingsEditor_TemplateFile;
				case "errormode":
					return DataExportImportSR.DataImportCmdSettingsEditor_ErrorHandlingMode;
			}
			return base.GetAttributeName(attributeKey);
		}
		/// <summary>
		/// Keys not listed here, including "create", get null, meaning no editable value.
		/// </summary>
		protected override CmdAttributeValueViewModel GetAttributeValueViewModel(string attributeKey)
		{
			switch (attributeKey)
			{
				case "inputfile":
					return new CmdAttributeDialogValueViewModel(Model, new InputFileDialogConverter());
				case "connection":
					return new CmdAttributeDialogValueViewModel(Model, new ConnectionAttributeDialogValueConverter());
				case "password":
					return new CmdAttributeValueViewModel(Model, new PasswordAttributeValueConverter());
				case "inputtable":
					return new CmdAttributeValueViewModel(Model, new InputTableAttributeValueConverter());
				case "table":
					return new CmdAttributeValueViewModel(Model, new TargetTableAttributeValueConverter());
				case "templatefile":
					return new CmdAttributeDialogValueViewModel(Model, new TemplateAttributeDialogValueConverter());
				case "errormode":
					return new CmdAttributeEnumerableValueViewModel(Model, new ErrorModeAttributeEnumerableValueConverter());
			}
			return null;
		}
		protected override AttributeDependebcyCheker GetAttributeDependencyCheker(string attributeKey)
		{
			return null;
		}
		/// <summary>
		/// An attribute starts enabled when its parameter already holds a value; for example, a
		/// non-empty TargetTable enables "table". "errormode" is always enabled, since ErrorAction
		/// always has a value.
		/// </summary>
		protected override bool GetAttributeEnabledStatus(string attributeKey)
		{
			var typedParameters = Model.Parameters as DataImportCommandLineParameters;
			switch (attributeKey)
			{
				case "inputfile":
					return string.IsNullOrEmpty(typedParameters.InputFile) == false;
				case "connection":
					return typedParameters.Connection != null;
				case "password":
					return string.IsNullOrEmpty(typedParameters.Password) == false;
				case "create":
					return typedParameters.CreateTable == true;
				case "table":
					return string.IsNullOrEmpty(typedParameters.TargetTable) == false;
				case "inputtable":
					return string.IsNullOrEmpty(typedParameters.InputTable) == false;
				case "templatefile":
					return string.IsNullOrEmpty(typedParameters.TemplateFile) == false;
				case "errormode":
					return true;
			}
			return base.GetAttributeEnabledStatus(attributeKey);
		}
	}
	public class DataImportCmdEditorBuilderModel : CmdEditorBuilderModel
	{
		DataImportCommandLineGenerator connectableOperationCmdGenerator = null;
		public DataImportCmdEditorBuilderModel(IIocContainer container, DataImportCommandLineParameters parameters) : base(container, parameters) =>
			connectableOperationCmdGenerator = new DataImportCommandLineGenerator(container, parameters);

		/// <summary>
		/// CreateTable is copied from the "create" enabled state before generating. The generator
		/// writes "create" only when CreateTable is true, so this keeps the flag and the selected
		/// attributes in agreement.
		/// </summary>
		public override string GetCmdText()
		{
			(Parameters as DataImportCommandLineParameters).CreateTable = AttributesToEnabledStatus["create"];


			var attributesStrings = new List<string>();
			// "dataimport" always comes first. It is followed by the enabled keys in the
			// dictionary's enumeration order.
			attributesStrings.Add("dataimport");
			attributesStrings.AddRange(AttributesToEnabledStatus.Where(el => el.Value).Select(el => el.Key));

			return connectableOperationCmdGenerator.GetCommandLineText(attributesStrings);
		}

		public override string GetGeneratorType() => "DataImport";
	}
	/// <summary>
	/// Offers the two ErrorAction values as list items, each using the enum value as both key and
	/// value. SetValueToModel unboxes its argument, so that argument must be an ErrorAction.
	/// </summary>
	public class ErrorModeAttributeEnumerableValueConverter : Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces.IAttributeEnumerableValueConverter
	{
		public System.Collections.ObjectModel.ObservableCollection<SourceItem> GetEnumerableSource(CmdEditorBuilderModel model)
		{
			return new System.Collections.ObjectModel.ObservableCollection<SourceItem>()
			{
				new SourceItem() { Key = ErrorAction.AbortTransaction, Value = ErrorAction.AbortTransaction },
				new SourceItem() { Key = ErrorAction.IgnoreAndProceed, Value = ErrorAction.IgnoreAndProceed }
			};
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			return ((Devart.SytaTor.DataImport.ConsoleMode.DataImportCommandLineParameters)model.Parameters).ErrorAction;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			((Devart.SytaTor.DataImport.ConsoleMode.DataImportCommandLineParameters)model.Parameters).ErrorAction = (ErrorAction)value;
		}
	}
}
