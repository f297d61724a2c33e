/*
 * Hosts a data grid tool window that shows a table dragged onto it by running a query through an
 * asynchronous SQL executor. A drop hands the table to ViewTableData, which aligns the connection,
 * ties Operation to the right provider, records the table as currentObject and starts the query.
 * When the executor raises ShowData, OnShowData hides the wait indicator and passes the tables to
 * ViewData. It then restores currentObject, which ViewData clears, before the caption is rebuilt
 * from the connection and object names. NamedItem is a small name holder whose text form is never
 * null.
 */
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Interfaces;
using FT2;
using Devart.Shell;
using Devart.Shell.Controls;
using Microsoft.Win32;
using System.Collections.Generic;
using Devart.Shell.UI;
using System.Globalization;
using System.Data;

namespace FT2
{
    class NamedItem
    {
        string name;
        public NamedItem(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public override string ToString()
        {
            // An empty string takes the place of a null name, so ToString never returns null.
            return name != null ? name : string.Empty;
        }
    }

    /// <title>Data Window</title>
    /// <description>
    /// <para>The Data Window displays data grid with data returned from a specific database object or by a SQL query.</para>
    /// <para>This window allows viewing, editing, and managing data, inserting new rows, copying all rows or selected rows to the clipboard or to other applications, and writing to the results grid.</para>
    /// </description>
    [ToolWindow(Id = "6B4050CF-886B-47B7-8980-890EA0061F4B", ImageId = 910, Name = "DataViewCaption", Resource = typeof(DataEditorSR), Feature = "DataWindow")]
    class DataViewWindow : FT2.KH0
    {
        #region Private members

        /// <summary>
        /// The table whose data is shown. ViewData clears it, so data shown by any other path
        /// leaves no stale name in the caption.
        /// </summary>
        private Devart.SytaTor.IDbObject currentObject;

        private Devart.Shell.Controls.WaitControl waitControl;

        private Devart.SytaTor.IAsyncSqlOperation asyncOperation;

        #endregion


        #region Constructors

        public DataViewWindow()
        {
            this.AllowDrop = true;

            // Shown while a table query runs and hidden again when ShowData arrives.
            waitControl = Devart.Shell.Controls.WaitControl.PlaceStandardWaitControl(this, DataEditorSR.FetchingData);
        }

        #endregion


        protected override bool CanSaveOptions
        {
            get { return true; }
        }

        public override string ShortcutContext
        {
            get { return "DataEditor"; }
        }

        public override Devart.SytaTor.IDataConnectionSupport ConnectionSupport
        {
            get
            {
                return base.ConnectionSupport;
            }

            set
            {
                // The caption includes the connection's display text, so it is rebuilt whenever
                // the connection changes.
                base.ConnectionSupport = value;
                UpdateCaption();
            }
        }

        public Devart.SytaTor.IAsyncSqlOperation Operation
        {
            get
            {
                // Created lazily from the current provider's container; with no connection the
                // getter returns null. The ShowData handler is attached only when the executor is
                // created here, not when one is assigned through the setter.
                if (asyncOperation == null && ConnectionSupport != null)
                {
                    asyncOperation = Devart.Shell.IocContainerExtentions.Resolve<Devart.SytaTor.ISqlExecutor>(Devart.Shell.ServiceManager.GetContainer(ConnectionSupport.Provider));
                    asyncOperation.Name = DataEditorSR.DataWindow;
                    asyncOperation.ShowData += new System.EventHandler<ShowDataEventArgs>(OnShowData);
                }
                return asyncOperation;
            }

            set
            {
                asyncOperation = value;
            }
        }

        private void OnShowData(object sender, ShowDataEventArgs e)
        {
            waitControl.Visible = false;
            // ViewData clears currentObject, so it is saved and restored to keep the queried
            // table's name in the caption.
            var oldObject = currentObject;
            ViewData(e.Tables);
            currentObject = oldObject;
            UpdateCaption();
        }

        public override void ViewData(IList<System.Data.DataTable> dtList)
        {
            currentObject = null;
            base.ViewData(dtList);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Enter accepts metadata objects in general; whether a drop is allowed at a position
            // is decided in OnDragOver.
            if (drgevent.Data.GetDataPresent("CF_META_DATA_OBJECT"))
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Copy is offered only while a data view service exists, no refresh is running, and
            // the data carries a table.
            if (Devart.Shell.ServiceManager.GetService<Devart.SytaTor.IDataViewService>() != null &&
                !IsRefreshing &&
                drgevent.Data.GetDataPresent("CF_META_DATA_TABLE"))
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (Devart.Shell.ServiceManager.GetService<Devart.SytaTor.IDataViewService>() != null &&
                !IsRefreshing)
            {
                Devart.SytaTor.IDbTable item = drgevent.Data.GetData("CF_META_DATA_TABLE") as Devart.SytaTor.IDbTable;

                // Cluster objects are excluded; anything that does not qualify goes to the base
                // drop handling.
                if (item != null && item.ObjectType != "Cluster")
                {
                    currentObject = null;

                    string query = null;
                    // An extended query, when present, replaces the default SELECT of the whole
                    // table.
                    if (drgevent.Data.GetDataPresent("CF_EXTENDED_QUERY"))
                    {
                        query = drgevent.Data.GetData("CF_EXTENDED_QUERY").ToString();
                    }
                    ViewTableData(item, query);
                    return;
                }
            }
            base.OnDragDrop(drgevent);
        }


        private void ViewTableData(Devart.SytaTor.IDbTable item, string queryStr)
        {
            // A request made during a refresh is ignored, matching the checks in the drag
            // handlers.
            if (IsRefreshing)
            {
                return;
            }

            if (ConnectionSupport != item.ConnectionSupport)
            {
                ConnectionSupport = item.ConnectionSupport;
            }

            // Reading Operation here may create the executor. If it is bound to another provider
            // it is dropped, so the next read resolves a new one from the current provider's
            // container.
            if (Operation.ConnectionSupport != null && (ConnectionSupport.Provider != Operation.ConnectionSupport.Provider))
            {
                Operation = null;
            }

            // Set before starting, so OnShowData can restore it after ViewData clears it.
            currentObject = item;
            // FullName is inserted as given; a table named X yields "SELECT * FROM X".
            Operation.Sql = string.IsNullOrEmpty(queryStr) ? string.Format(CultureInfo.InvariantCulture, "SELECT * FROM {0}", item.FullName) : queryStr;
            Operation.ConnectionSupport = ConnectionSupport;
            waitControl.Visible = true;
            Operation.Start(false);
        }

        private void UpdateCaption()
        {
            IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.ToolWindows.DataWindow);

            // The caption is written only once the handle exists and the window is not disposed.
            // It is the base caption, then " - " and the connection's display text when there is
            // one, then " - " and the object's full name.
            if (toolWindow != null && !base.IsDisposed && base.IsHandleCreated)
            {
                string objectName = currentObject != null ? " - " + currentObject.FullName : "";
                toolWindow.FullCaption = DataEditorSR.DataViewCaption + 
                    ((ConnectionSupport == null || ConnectionSupport.DataConnection == null) ? "" : " - " + ConnectionSupport.DataConnection.DisplayText) + objectName;
            }
        }
    }
}
