/*
 * Holds the settings for copying one database: the source name, the target name, whether data is
 * included and whether the target is dropped first. The view model below reads and writes these
 * fields directly, and the automation engine passes each instance to the copier and uses it as the
 * key for progress reports.
 */
using Devart.SytaTor.SchemaTools.CopyDatabase;

namespace Devart.SytaTor.SchemaTools.CopyDatabase.Automation
{
    internal class CopyDatabaseItemModel
    {
        private string sourceDatabase;
        private string targetDatabase;
        private bool includeData;
        /// <summary>
        /// DropTargetDatabase appears in the view model as DropIfExists, where changing it can also
        /// reset the target name to its default.
        /// </summary>
        private bool dropTargetDatabase;

        public string SourceDatabase
        {
            get
            {
                return this.sourceDatabase;
            }
            set
            {
                this.sourceDatabase = value;
            }
        }

        public string TargetDatabase
        {
            get
            {
                return this.targetDatabase;
            }
            set
            {
                this.targetDatabase = value;
            }
        }

        public bool IncludeData
        {
            get
            {
                return this.includeData;
            }
            set
            {
                this.includeData = value;
            }
        }

        public bool DropTargetDatabase
        {
            get
            {
                return this.dropTargetDatabase;
            }
            set
            {
                this.dropTargetDatabase = value;
            }
        }
    }
}
