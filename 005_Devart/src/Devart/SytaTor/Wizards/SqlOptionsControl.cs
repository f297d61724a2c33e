/*
 * Lets the user pick one of four DML statement types, name a destination table and choose whether
 * to include the database name, then copies these to and from a DataExportWizard. Each check
 * edit's Tag holds its DmlType, and both the DmlType setter and the CheckedChanged handler map
 * between controls and the dmlType field through it. Both routes raise DmlTypeChanged. SaveState
 * passes a non-blank table name through the provider's name converter before storing it, and
 * LoadState reads the same property keys back.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Wizards;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.Wizards
{
    public partial class SqlOptionsControl : XtraUserControl
    {
        #region Fields

        /// <summary>
        /// Starts as Insert, so setting DmlType to Insert first is a no-op that neither checks a
        /// control nor raises DmlTypeChanged.
        /// </summary>
        private DmlType dmlType = DmlType.Insert;

        #endregion

        #region Constructors

        public SqlOptionsControl()
        {
            InitializeComponent();
            InitializeControls();

            // Runs after InitializeControls has set the label's text, aligning the text box's left
            // edge with the label's right edge.
            edTableName.Left = lbTableName.Right;

            // The setter and radioButtonCheckedChanged both cast these tags back to DmlType, so
            // every check edit must keep one.
            this.rbInsert.Tag = DmlType.Insert;
            this.rbUpdate.Tag = DmlType.Update;
            this.rbDelete.Tag = DmlType.Delete;
            this.rbMerge.Tag = DmlType.Merge;

            this.lbInsert.Text = DataEditorSR.SqlExportModeInsertDescription;
            this.lbUpdate.Text = DataEditorSR.SqlExportModeUpdateDescription;
            this.lbDelete.Text = DataEditorSR.SqlExportModeDeleteDescription;
            this.lbMerge.Text = DataEditorSR.SqlExportModeMergeDescription;

            // A null shell or culture skips this; only a Russian UI culture widens the mode group,
            // by 60 pixels.
            if (ServiceManager.Shell?.Culture?.TwoLetterISOLanguageName is string cultura &&
                cultura.Equals("ru",StringComparison.InvariantCultureIgnoreCase))
            {
                this.pnMode.Width += 60;
            }

            // Caps the control at the main layout's size as it stands after the steps above.
            MaximumSize = tlpMain.Size;
        }

        #endregion

        #region Public

        public DmlType DmlType
        {
            get => dmlType;
            set
            {
                if (dmlType != value)
                {
                    dmlType = value;

                    // First throws if no tag matches, which happens for a DmlType value outside
                    // these four.
                    var checkEdit = new[]
                    {
                        this.rbInsert,
                        this.rbUpdate,
                        this.rbDelete,
                        this.rbMerge
                    }.First(x => (DmlType) x.Tag == dmlType);

                    checkEdit.Checked = true;

                    OnDmlTypeChanged();
                }
            }
        }

        /// <summary>
        /// Backed by Visible, which reports false while the control is not shown; LoadState later
        /// overwrites it from MultipleResults.
        /// </summary>
        public bool CanPrefixDatabaseName
        {
            get => chkDatabasePrefix.Visible;
            set => chkDatabasePrefix.Visible = value;
        }

        public string TableName
        {
            get => edTableName.Text;
            set => edTableName.Text = value;
        }

        public event EventHandler DmlTypeChanged;

        public void SaveState(DataExportWizard dataExportWizard)
        {
            dataExportWizard.DmlType = dmlType;

            // A blank or whitespace-only name is stored as an empty string; any other name is
            // validated by the ISchemaObjectNameConverter that is resolved for the wizard's
            // connection provider.
            if (!string.IsNullOrWhiteSpace(edTableName.Text))
            {
                var converter = ServiceManager.GetContainer(dataExportWizard.ConnectionSupport.Provider)
                    .Resolve<ISchemaObjectNameConverter>();

                var tableName = converter.Validate(edTableName.Text, ValidateOptions.NoneValidateOption);

                dataExportWizard.SetProperty("WizardPropertySqlTableName", tableName);
            }
            else
            {
                dataExportWizard.SetProperty("WizardPropertySqlTableName", string.Empty);
            }

            dataExportWizard.SetProperty("WizardPropertyIncludeDbName", chkDatabasePrefix.Checked);
        }

        public void LoadState(DataExportWizard dataExportWizard)
        {
            // Sets the field directly rather than through the setter; a value outside the four
            // cases leaves every check edit as it was.
            dmlType = dataExportWizard.DmlType;

            switch (dmlType)
            {
                case DmlType.Insert:
                    rbInsert.Checked = true;
                    break;
                case DmlType.Update:
                    rbUpdate.Checked = true;
                    break;
                case DmlType.Delete:
                    rbDelete.Checked = true;
                    break;
                case DmlType.Merge:
                    rbMerge.Checked = true;
                    break;
            }

            // These keys match the ones SaveState writes, and the casts expect a string and a bool
            // there.
            edTableName.Text = (string) dataExportWizard.GetProperty("WizardPropertySqlTableName");
            chkDatabasePrefix.Checked = (bool) dataExportWizard.GetProperty("WizardPropertyIncludeDbName");

            var multipleResults = dataExportWizard.MultipleResults;

            // A single result shows the table name and hides the database prefix option; multiple
            // results do the reverse.
            lbTableName.Visible = edTableName.Visible = !multipleResults;
            chkDatabasePrefix.Visible = multipleResults;
        }

        #endregion

        #region Handlers

        private void radioButtonCheckedChanged(object sender, EventArgs e)
        {
            var checkEdit = (CheckEdit) sender;

            // Switching also fires this for the edit being unchecked, and returning early here
            // means a switch updates dmlType and raises DmlTypeChanged once.
            if (!checkEdit.Checked)
                return;

            dmlType = (DmlType) checkEdit.Tag;
            OnDmlTypeChanged();
        }

        #endregion

        #region Private

        private void OnDmlTypeChanged()
        {
            DmlTypeChanged?.Invoke(this, EventArgs.Empty);
        }
        private void InitializeControls()
        {
            lbTableName.Text = DataExportImportRes.SqlOptionsControl_lbTableName_Text;
            pnMode.Text = DataExportImportRes.SqlOptionsControl_pnMode_Text;
            rbMerge.Properties.Caption = DataExportImportRes.SqlOptionsControl_rbMerge_Properties_Caption;
            rbDelete.Properties.Caption = DataExportImportRes.SqlOptionsControl_rbDelete_Properties_Caption;
            rbUpdate.Properties.Caption = DataExportImportRes.SqlOptionsControl_rbUpdate_Properties_Caption;
            rbInsert.Properties.Caption = DataExportImportRes.SqlOptionsControl_rbInsert_Properties_Caption;
            chkDatabasePrefix.Properties.Caption = DataExportImportRes.SqlOptionsControl_chkDatabasePrefix_Properties_Caption;
        }

        #endregion
    }
}
