/*
 * Gathers everything one copy run needs: the source and target connections, the copy options, and
 * the list of items to copy. CopyDatabasesAutomationEngine reads all four from this model when
 * CopyAsync starts.
 */
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.SchemaTools.CopyDatabase;
namespace Devart.SytaTor.SchemaTools.CopyDatabase.Automation
{
    internal class CopyDatabasesAutomationModel
    {
        private IDataConnectionSupport sourceConnection;
        private IDataConnectionSupport targetConnection;
        private CopyDatabaseOptions options;
        private List<CopyDatabaseItemModel> items;

        public CopyDatabasesAutomationModel()
        {
            // Starts with an empty list so the engine's ForEach over Items works before any item
            // is added.
            this.Items = new List<CopyDatabaseItemModel>();
        }

        public IDataConnectionSupport SourceConnection
        {
            get { return sourceConnection; }
            set { sourceConnection = value; }
        }

        public IDataConnectionSupport TargetConnection
        {
            get { return targetConnection; }
            set { targetConnection = value; }
        }

        public CopyDatabaseOptions Options
        {
            get { return options; }
            set { options = value; }
        }

        public List<CopyDatabaseItemModel> Items
        {
            get { return this.items; }
            set { this.items = value; }
        }
    }
}
