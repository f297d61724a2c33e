/*
 * Wraps the wizard's import options in bool and string properties for WinForms data binding. The
 * three output choices share one SynchronizeType value, so each of their setters acts only on
 * true. Clearing the unchecked radio therefore cannot undo the value its checked sibling just set.
 */
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell.Common.Utils;

namespace DataImportWizards
{
	internal class DataImportOutputSettings
	{
		private DataImportOptions options;
		private DataImportWizard2 wizard;
		public DataImportOutputSettings(DataImportWizard2 wizard)
		{
			this.wizard = wizard;
			options = (DataImportOptions)(object)wizard.DataImport.Options;
		}

		public bool OpenFileInEditor
		{
			get => options.SynchronizeType == SynchronizeType.ToEditor;

			set
			{
				if (value)
				{
					options.SynchronizeType = SynchronizeType.ToEditor;
				}
			}
		}

		public bool SaveToFile
		{
			get => options.SynchronizeType == SynchronizeType.ToFile;

			set
			{
				if (value)
				{
					options.SynchronizeType = SynchronizeType.ToFile;
				}
			}
		}

		public bool AddTimestampToFileName
		{
			get => options.AddTimestampToSynchronizationFileName;
			set => options.AddTimestampToSynchronizationFileName = value;
		}

		public bool OpenFileInEditorAfterSave
		{
			get => options.OpenScriptInEditor;
			set => options.OpenScriptInEditor = value;
		}

		public bool ExecuteToDatabase
		{
			// Execution to the database is the zero value of SynchronizeType.
			get => options.SynchronizeType == 0;

			set
			{
				if (value)
				{
					options.SynchronizeType = 0;
				}
			}
		}

		public string FileName
		{
			get => options.SynchronizationFileName;
			set => options.SynchronizationFileName = value;
		}

		public bool TryValidateFileName(out string error)
		{
			// Base flags come from the raw value; OverwriteFilePrompt is added only when no
			// timestamp is appended, and the wizard performs the check.
			var validatePathOptions = (ValidatePathOptions)5;
			if (!AddTimestampToFileName)
			{
				validatePathOptions |= ValidatePathOptions.OverwriteFilePrompt;
			}

			return wizard.ValidateSynchronizationPath(out error, validatePathOptions);
		}
	}
}
