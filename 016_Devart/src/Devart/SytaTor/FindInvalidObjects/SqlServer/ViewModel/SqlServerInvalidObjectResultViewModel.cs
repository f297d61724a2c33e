/*
 * Shows invalid-object search results in a grid, one row per error, with extra SQL Server columns.
 * SetupGridView fills the database and type filter editors, sizes the columns to fit, and groups
 * rows by database. AddResult feeds rows into Items, so rows should be added before the grid is
 * set up for the database list to be complete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using Devart.SytaTor;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.ViewModel
{
    public class SqlServerInvalidObjectResultViewModel : InvalidObjectResultViewModel
    {
        public const string SchemaColumnName = "Schema";
        public const string SchemaColumnRes = "InvalidObjectsColumnSchema";

        public SqlServerInvalidObjectResultViewModel()
        {
            // Each row pairs one result with one of its errors, so a result with three errors
            // occupies three rows.
            this.Items = new BindingList<SqlServerInvalidObjectResultViewModelItem>();
        }

        public override void SetupGridView(CheckColumnGridView gridView)
        {
            base.SetupGridView(gridView);
            gridView.Images = ServiceManager.Images.ImageList;
            gridView.Columns["InvalidReason"].ImageIndex = ServiceManager.Images.GetImageIndex(21);

            // The cast needs the base setup to have given this column an image combo box editor.
            RepositoryItemImageComboBox repoDatabase = (RepositoryItemImageComboBox)gridView.Columns["Database"].ColumnEdit;
            repoDatabase.Items.Clear();
            List<DevExpress.XtraEditors.Controls.ImageComboBoxItem> databasesList = new List<DevExpress.XtraEditors.Controls.ImageComboBoxItem>(this.Items.Count);
            foreach (SqlServerInvalidObjectResultViewModelItem item in this.Items)
            {
                // Keeps one entry per distinct database. For example, rows from A, A, B give two
                // entries, A and B.
                if (databasesList.FindIndex(i => i.Description == item.Database) != -1)
                {
                    continue;
                }

                databasesList.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(item.Database, item.Database, ServiceManager.Images.GetImageIndex(1006, SkinColors.Neutral05)));
            }

            repoDatabase.Items.AddRange(databasesList.ToArray());
            // Filtering by display text lets the filter match the database names shown in the
            // grid.
            gridView.Columns["Database"].FilterMode = ColumnFilterMode.DisplayText;

            RepositoryItemImageComboBox repoObject = (RepositoryItemImageComboBox)gridView.Columns["Type"].ColumnEdit;
            // The type editor lists every supported type, not just the types present in the
            // results.
            var types = ObjectTypeConverter.ObjectTypes();
            List<DevExpress.XtraEditors.Controls.ImageComboBoxItem> objectList = new List<DevExpress.XtraEditors.Controls.ImageComboBoxItem>(types.Count());
            foreach (var type in types)
            {
                objectList.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(type, type, ServiceManager.Images.GetImageIndex(SytaTorUtils.GetImageByType(type), SkinColors.Neutral05)));
            }

            repoObject.Items.AddRange(objectList.ToArray());
            gridView.Columns["Type"].FilterMode = ColumnFilterMode.DisplayText;
            gridView.Columns["Type"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            // -1 makes best fit measure all rows.
            gridView.BestFitMaxRowCount = -1;
            gridView.BestFitColumns();
            // Grouping comes after best fit, so column widths reflect the ungrouped rows.
            gridView.Columns["Database"].Group();
        }

        public override void AddResult(InvalidObjectModel result)
        {
            // A result with no errors adds no rows.
            foreach (InvalidObjectError error in result.Errors)
            {
                this.Items.Add(new SqlServerInvalidObjectResultViewModelItem(result, error));
            }
        }
    }
}
