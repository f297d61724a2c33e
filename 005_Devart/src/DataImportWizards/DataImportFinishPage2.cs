/*
 * Finish page of the data import wizard. When its state loads, it reads the wizard's import
 * options, enables the open-log button only when logging is on, and shows the log file path.
 */
using Devart.Shell.Wizards;
using Devart.SytaTor.DataImport;
using Devart.SytaTor;
using Devart.Shell;

namespace DataImportWizards {
    internal class DataImportFinishPage2 : FinishPage {
        public DataImportFinishPage2(IWizard wizard)
            : base(wizard) {
        }

        protected override void LoadStateInternal(bool useStorage) {
            base.LoadStateInternal(useStorage);

            options = (DataImportOptions)((DataImportWizard2)this.Wizard).DataImport.Options;

            base.OpenLogFileButtonEnabled = options.WriteLog;
            base.LogFilePath = options.LogFileName;
        }

        private DataImportOptions options;
    }
}
