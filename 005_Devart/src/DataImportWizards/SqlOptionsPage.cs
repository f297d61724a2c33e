/*
 * Hosts a SqlOptionsControl that fills the page and passes it the wizard, so the control copies
 * SQL export options into the wizard on SaveState and reads them back when pages are rebuilt.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Wizards;

namespace DataImportWizards
{
    class SqlOptionsPage : WizardPage
    {
        #region Controls

        private SqlOptionsControl sqlOptionsControl;

        #endregion

        #region Fields

        private DataExportWizard dataExportWizard;

        #endregion

        #region Constuctors

        public SqlOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            InitializeControls();

            // The cast means this page works only with a DataExportWizard; any other IWizard
            // throws here, after the controls are built.
            this.dataExportWizard = (DataExportWizard) wizard;
        }

        #endregion

        #region Public

        public override void SaveState()
        {
            sqlOptionsControl.SaveState(this.dataExportWizard);
        }

        #endregion

        #region Internal

        protected override void LoadStateInternal(bool rebuildingPages)
        {
            // Only a page rebuild reloads the control.
            if (rebuildingPages)
            {
                sqlOptionsControl.LoadState(this.dataExportWizard);
            }
        }

        #endregion

        #region Designer

        private void InitializeComponent()
        {
            this.sqlOptionsControl = new SqlOptionsControl();
            this.SuspendLayout();
            //
            // sqlOptionsControl
            //
            this.sqlOptionsControl.CanPrefixDatabaseName = true;
            this.sqlOptionsControl.DmlType = Devart.SytaTor.DmlType.Insert;
            this.sqlOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sqlOptionsControl.Location = new System.Drawing.Point(8, 8);
            this.sqlOptionsControl.Margin = new System.Windows.Forms.Padding(0);
            this.sqlOptionsControl.MaximumSize = new System.Drawing.Size(584, 265);
            this.sqlOptionsControl.Name = "sqlOptionsControl";
            this.sqlOptionsControl.Size = new System.Drawing.Size(584, 265);
            this.sqlOptionsControl.TabIndex = 0;
            this.sqlOptionsControl.TableName = "";
            //
            // SqlOptionsPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.sqlOptionsControl);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SqlOptionsPage";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(600, 424);
            this.ResumeLayout(false);
        }

        private void InitializeControls()
        {
        }

        #endregion
    }
}
