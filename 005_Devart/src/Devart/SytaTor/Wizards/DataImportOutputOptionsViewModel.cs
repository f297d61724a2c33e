/*
 * Presents the import options' synchronization settings as simple properties over the
 * DataImportOptions taken from the wizard at construction. Three booleans map onto one
 * SynchronizeType value, so they behave as a mutually exclusive choice. The other properties pass
 * straight through, and VerifyFileName hands path checks to the wizard.
 */
using ValidatePathOptions = Devart.Shell.Common.Utils.ValidatePathOptions;
using DataImportOptions = Devart.SytaTor.DataImport.DataImportOptions;
using SynchronizeType = Devart.SytaTor.SynchronizeType;

namespace Devart.SytaTor.Wizards
{
	internal class DataImportOutputOptionsViewModel
	{
		private DataImportOptions dataImportOptions;
		private DataImportWizard dataImportWizard;

		public DataImportOutputOptionsViewModel(DataImportWizard dataImportWizard)
		{
			this.dataImportWizard = dataImportWizard;
			// This is a reference cast, so every setter below writes directly into the wizard's
			// options object.
			this.dataImportOptions = (DataImportOptions)dataImportWizard.DataImport.Options;
		}
		public bool OpenFileInEditor
		{
			get
			{
				return dataImportOptions.SynchronizeType == SynchronizeType.Script;
			}
			set
			{
				// Setting false does nothing; leaving Script takes setting one of the other two
				// choices to true.
				if (value)
					dataImportOptions.SynchronizeType = SynchronizeType.Script;
			}
		}
		public bool SaveToFile
		{
			get
			{
				return dataImportOptions.SynchronizeType == SynchronizeType.File;
			}
			set
			{
				if (value)
					dataImportOptions.SynchronizeType = SynchronizeType.File;
			}
		}
		public bool AddTimestampToFileName
		{
			get
			{
				return dataImportOptions.AddTimestampToSynchronizationFileName;
			}
			set
			{
				dataImportOptions.AddTimestampToSynchronizationFileName = value;
			}
		}
		public bool OpenFileInEditorAfterSave
		{
			get
			{
				return dataImportOptions.OpenScriptInEditor;
			}
			set
			{
				dataImportOptions.OpenScriptInEditor = value;
			}
		}
		public bool ExecuteToDatabase
		{
			get
			{
				return dataImportOptions.SynchronizeType == SynchronizeType.Data;
			}
			set
			{
				if (value)
					dataImportOptions.SynchronizeType = SynchronizeType.Data;
			}
		}

		public string FileName
		{
			get
			{
				return dataImportOptions.SynchronizationFileName;
			}
			set
			{
				dataImportOptions.SynchronizationFileName = value;
			}
		}
		public bool VerifyFileName(out string message)
		{
			ValidatePathOptions options = ValidatePathOptions.TrimmedPath | ValidatePathOptions.NotNull;
			// NotPathRoot is added only when no timestamp is appended. For example, with
			// AddTimestampToFileName false the flags are TrimmedPath | NotNull | NotPathRoot, and
			// with it true only TrimmedPath | NotNull.
			if (!this.AddTimestampToFileName)
				options |= ValidatePathOptions.NotPathRoot;
			return this.dataImportWizard.VerifyFileName(out message, options);
		}
	}
}
