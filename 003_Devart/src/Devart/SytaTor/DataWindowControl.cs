/*
 * Shows the rows of a database table that is dragged onto the window. A drop reaches
 * ShowTableData, which takes the table's connection, swaps the SQL executor if the provider
 * changed, starts the query and shows a wait indicator. When the executor raises ShowData,
 * OnShowData hides the indicator, loads the tables and refreshes the caption with the connection
 * and table names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Devart.Shell;

using DevExpress.XtraBars;
using Devart.Shell.Controls;
using Devart.SytaTor.Data;

namespace Devart.SytaTor
{
	[ToolWindow(Id = "6B4050CF-886B-47B7-8980-890EA0061F4B", ImageId = 910, Name = "DataViewCaption", Resource = typeof(DataEditorSR), Feature = "DataWindow")]
	internal class DataWindowControl : DataViewControl
	{
		#region Fields

		/// <summary>
		/// The table whose data is shown; it feeds the caption and is cleared by ViewData.
		/// </summary>
		private IDbObject m_dbObject;
		private WaitControl m_waitControl;
		private IAsyncSqlOperation m_sqlExecutor;

		#endregion

		#region Constructors

		public DataWindowControl()
		{
			AllowDrop = true;
			m_waitControl = WaitControl.PlaceStandardWaitControl(this, DataEditorSR.FetchingData);
		}

		#endregion

		#region Properties

		protected override bool CanSaveOptions
		{
			get { return true; }
		}

		public override string ShortcutContext
		{
			get { return "DataEditor"; }
		}

		public override IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return base.ConnectionSupport;
			}
			set
			{
				base.ConnectionSupport = value;
				UpdateCaption();
			}
		}

		public IAsyncSqlOperation SqlExecutor
		{
			get
			{
				// The executor is created on first use for the current provider and subscribed to
				// ShowData; setting it to null makes the next read create a new one.
				if (m_sqlExecutor == null && ConnectionSupport != null)
				{
					m_sqlExecutor = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISqlExecutor>();
					m_sqlExecutor.Name = DataEditorSR.DataWindow;
					m_sqlExecutor.ShowData += OnShowData;
				}
				return m_sqlExecutor;
			}
			set
			{
				m_sqlExecutor = value;
			}
		}

		#endregion

		#region Event handling

		private void OnShowData(object sender, ShowDataEventArgs e)
		{
			m_waitControl.Visible = false;

			// ViewData clears m_dbObject, so it is saved and restored here to keep the table name
			// in the caption.
			var dbObject = m_dbObject;
			ViewData(e.Tables);
			m_dbObject = dbObject;

			UpdateCaption();
		}

		#endregion

		#region Data Methods

		public override void ViewData(IList<System.Data.DataTable> newDataTables)
		{
			m_dbObject = null;
			base.ViewData(newDataTables);
		}

		#endregion

		#region Drag & Drop

		protected override void OnDragEnter(DragEventArgs e)
		{
			if (e.Data.GetDataPresent("CF_META_DATA_OBJECT"))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			// Unlike OnDragEnter, a drag is accepted here only when a data view service exists, no
			// refresh is running and the data carries a table.
			if (ServiceManager.GetService<IDataViewService>() != null && !IsRefreshing && e.Data.GetDataPresent("CF_META_DATA_TABLE"))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			if (ServiceManager.GetService<IDataViewService>() != null && !IsRefreshing)
			{
				IDbTable table = e.Data.GetData("CF_META_DATA_TABLE") as IDbTable;
				// Cluster objects and drops without a table fall through to the base handling.
				if (table != null && table.ObjectType != "Cluster")
				{
					m_dbObject = null;

					string query = null;
					if (e.Data.GetDataPresent("CF_EXTENDED_QUERY"))
						query = e.Data.GetData("CF_EXTENDED_QUERY").ToString();
					ShowTableData(table, query);

					return;
				}
			}

			base.OnDragDrop(e);
		}

		private void ShowTableData(IDbTable table, string query)
		{
			if (IsRefreshing)
				return;

			if (ConnectionSupport != table.ConnectionSupport)
				ConnectionSupport = table.ConnectionSupport;

			// An executor bound to a different provider is dropped so the getter resolves one for
			// the new provider.
			if (SqlExecutor.ConnectionSupport != null)
				if (ConnectionSupport.Provider != SqlExecutor.ConnectionSupport.Provider)
					SqlExecutor = null;

			m_dbObject = table;
			// A supplied query wins; otherwise all columns are selected, so a table whose FullName
			// is dbo.Orders gives SELECT * FROM dbo.Orders.
			SqlExecutor.Sql = String.IsNullOrEmpty(query) ? String.Format(System.Globalization.CultureInfo.InvariantCulture, "SELECT * FROM {0}", table.FullName) : query;
			SqlExecutor.ConnectionSupport = ConnectionSupport;

			m_waitControl.Visible = true;
			SqlExecutor.Start(false);
		}

		#endregion

		#region Help

		private void UpdateCaption()
		{
			IToolWindow window = ServiceManager.Windows.FindToolWindow(ToolWindows.DataWindow);
			if (window != null && !IsDisposed && IsHandleCreated)
			{
				string objectStr = this.m_dbObject != null ? " - " + this.m_dbObject.FullName : "";
				// The caption reads base caption, then " - " and connection text, then " - " and
				// the table's full name, and each missing part is left out.
				window.FullCaption = DataEditorSR.DataViewCaption + (ConnectionSupport == null || ConnectionSupport.DataConnection == null ? "" : " - " + ConnectionSupport.DataConnection.DisplayText) + objectStr;
			}
		}

		#endregion
	}
}
