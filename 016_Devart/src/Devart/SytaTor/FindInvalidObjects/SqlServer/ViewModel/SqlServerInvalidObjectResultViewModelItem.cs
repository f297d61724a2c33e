/*
 * Grid row for a SQL Server invalid object that adds a Schema column and splits three-part names
 * into database, schema and object.
 */
using System.ComponentModel.DataAnnotations;
using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.Models;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.ViewModel
{
    internal class SqlServerInvalidObjectResultViewModelItem : ResultViewModelItem
    {
        private string schema;

        public SqlServerInvalidObjectResultViewModelItem(InvalidObjectModel result, InvalidObjectError error)
            : base(result, error)
        {
        }

        /// <summary>
        /// The display order places this column among the base row's columns.
        /// </summary>
        [ResourceDisplayNameAttribute(typeof(FindInvalidObjectsSR), "InvalidObjectsColumnSchema")]
        [Display(Order = 4)]
        public string Schema
        {
            get
            {
                return this.schema;
            }

            // The setter is private, and InitializeObjectName writes the backing field directly.
            private set
            {
                this.schema = value;
            }
        }

        protected override void InitializeObjectName()
        {
            // Only names with exactly three parts fill Schema. Any other count uses the base
            // naming and leaves Schema null.
            if (this.invalidObjectModel.FullNameParts.Count == 3)
            {

                this.Database = this.invalidObjectModel.FullNameParts["database"];
                this.schema = this.invalidObjectModel.FullNameParts["schema"];
                this.Name = this.invalidObjectModel.FullNameParts["object"];
            }
            else
            {
                base.InitializeObjectName();
            }
        }
    }
}
