using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Shell.UI;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Data;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Cell value stored in each data row column; its ToString supplies the text the grid shows for
	/// a sub-item.
	/// </summary>
	internal class SubItem
	{
		public string Text { get; set; }
		public override string ToString()
		{
			return Text;
		}
	}

	/// <summary>
	/// List-view-like facade over a grid: items live in a DataTable bound as the data source, one
	/// row per item and one column per sub-item position.
	/// </summary>
	public class SkinableListView : DevExpress.XtraGrid.GridControl
	{
		private EventHandler selectedIndexChanged;
		private GridView gridView;
		private SkinableListViewItemCollection items;
        public SkinableListView()
        {
			gridView = new GridView();
			this.MainView = gridView;
			// Items must exist before DataSource is set, because the bound table is created by the
			// collection.
			Items = new SkinableListViewItemCollection(this);
			DataSource = Items.Source;
            gridView.FocusedRowChanged += new FocusedRowChangedEventHandler(OnFocusedRowChanged);
            gridView.RowUpdated += new RowObjectEventHandler(OnRowUpdated);
			gridView.RowStyle += new RowStyleEventHandler(gridView_RowStyle);
			this.gridView.OptionsView.ShowAutoFilterRow = false;
			this.gridView.OptionsView.ShowColumnHeaders = false;
			this.gridView.OptionsView.ShowDetailButtons = false;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.OptionsView.ShowIndicator = false;

			this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
			this.gridView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            gridView.OptionsBehavior.EditorShowMode = EditorShowMode.Click;
        }
        /// <summary>
        /// Per-row font comes from the item, which falls back to the control's font when none is
        /// set.
        /// </summary>
        private void gridView_RowStyle(object sender, RowStyleEventArgs e)
        {
					// Row handles for group or new-item rows are not valid indices into Items, so
					// only valid handles are looked up.
					if(gridView.IsValidRowHandle(e.RowHandle))
		        e.Appearance.Font = Items[gridView.GetDataSourceRowIndex(e.RowHandle)].Font;
        }
		/// <summary>
		/// Gets or sets column menu enable state
		/// </summary>
        public bool EnableColumnMenu
        {
            get { return gridView.OptionsMenu.EnableColumnMenu; }
            set { gridView.OptionsMenu.EnableColumnMenu = value; }
        }
		/// <summary>
		/// Gets a collection of selected items.
		/// </summary>
		public IList<SkinableListViewItem> SelectedItems
		{
			get
			{
				List<SkinableListViewItem> list = new List<SkinableListViewItem>();
				foreach (SkinableListViewItem item in Items)
					if (item.Selected)
						list.Add(item);
				return list;
			}
		}
		/// <summary>
		/// Gets selected item indices.
		/// </summary>
		public IList<int> SelectedIndices
		{
			get
			{
				List<int> list = new List<int>();
				for (int i = 0; i < Items.Count; i++)
					if (Items[i].Selected)
						list.Add(i);
				return list;
			}
		}

		/// <summary>
		/// Gets or sets selected item.
		/// </summary>
		public object SelectedItem
		{
			// Throws when nothing is selected, since the list is empty and index 0 does not exist.
			get { return SelectedItems[0]; }
			set
			{
				// Selection is exclusive here: every other item is deselected, and a null value
				// clears all.
				foreach (SkinableListViewItem item in Items)
					item.Selected = item == value;
				OnSelectedIndexChanged();
			}
		}

		/// <summary>
		/// Gets the View
		/// </summary>
		public View View
		{
			// Always Details; the grid has no icon or list modes.
			get { return View.Details; }
		}

		/// <summary>
		/// Gets or sets header style
		/// </summary>
		public ColumnHeaderStyle HeaderStyle
		{
			// Headers count as clickable only if every column allows sort, auto filter and filter;
			// one column lacking any of them makes the whole style Nonclickable.
			get
			{
				if (!this.gridView.OptionsView.ShowColumnHeaders)
					return ColumnHeaderStyle.None;
				else
				{
					foreach (GridColumn column in gridView.Columns)
						if (column.OptionsColumn.AllowSort != DefaultBoolean.True ||
							!column.OptionsFilter.AllowAutoFilter ||
							!column.OptionsFilter.AllowFilter)
							return ColumnHeaderStyle.Nonclickable;
					return ColumnHeaderStyle.Clickable;
				}
			}
			set
			{
				// Choosing None only hides headers and leaves column sort and filter options
				// unchanged.
				if (value == ColumnHeaderStyle.None)
					this.gridView.OptionsView.ShowColumnHeaders = false;
				else
					SetColumnStyle(value == ColumnHeaderStyle.Clickable);
			}
		}
		/// <summary>
		/// Gets the collection of items
		/// </summary>
		public SkinableListViewItemCollection Items
		{
			get { return items; }
			private set { items = value; }
		}
		/// <summary>
		/// Gets the collection of columns
		/// </summary>
		public GridColumnCollection Columns
		{
			get { return gridView.Columns; }
		}
		/// <summary>
		/// Gets or sets a value whether more than one item can be selected
		/// </summary>
		public bool MultiSelect
		{
			get { return gridView.IsMultiSelect; }
			set { gridView.OptionsSelection.MultiSelect = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether the selected item in the list view control
		/// remains highlighted when the control loses focus.
		/// </summary>
		public bool HideSelection
		{
			get { return this.gridView.OptionsSelection.EnableAppearanceHideSelection; }
			set { this.gridView.OptionsSelection.EnableAppearanceHideSelection = value; }
		}

		public bool LabelEdit
		{
			get { return gridView.Editable; }
			set { gridView.OptionsBehavior.Editable = value; }
		}
		public bool AllowDeleteRows
		{
			get { return gridView.OptionsBehavior.AllowDeleteRows==DefaultBoolean.True; }
			set { gridView.OptionsBehavior.AllowDeleteRows = value?DefaultBoolean.True:DefaultBoolean.False; }
		}
		/// <summary>
		/// Called when keyboard focus changed
		/// </summary>
		public event EventHandler SelectedIndexChanged
		{
			add { selectedIndexChanged = (EventHandler)Delegate.Combine(selectedIndexChanged, value); }
			remove { selectedIndexChanged = (EventHandler)Delegate.Remove(selectedIndexChanged, value); }
		}

		/// <summary>
		/// Called after label editing
		/// </summary>
		public event LabelEditEventHandler AfterLabelEdit;

		private void OnSelectedIndexChanged()
		{
			if (selectedIndexChanged != null)
				selectedIndexChanged(this, new EventArgs());
		}

		/// <summary>
		/// Applies only to columns present now; columns added later keep their own options.
		/// </summary>
		private void SetColumnStyle(bool clickable)
		{
			this.gridView.OptionsView.ShowColumnHeaders = true;
			foreach (GridColumn column in gridView.Columns)
			{
				column.OptionsColumn.AllowSort = clickable ? DefaultBoolean.True : DefaultBoolean.False;
				column.OptionsFilter.AllowAutoFilter = clickable;
				column.OptionsFilter.AllowFilter = clickable;
			}
		}
		/// <summary>
		/// Copies the grid's selection into the items, treating each item index as a row handle.
		/// </summary>
		private void gridControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			for (int i = 0; i < Items.Count; i++)
				Items[i].Selected = gridView.IsRowSelected(i);
		}
		/// <summary>
		/// Reads the first column of the edited row as the new label; the cast to string assumes
		/// that column holds text.
		/// </summary>
		private void OnRowUpdated(object sender, RowObjectEventArgs e)
		{
			if (AfterLabelEdit != null)
			{
				DataRowView rowView = e.Row as DataRowView;
				LabelEditEventArgs args = new LabelEditEventArgs(gridView.GetDataSourceRowIndex(e.RowHandle), (string)rowView[0]);
				AfterLabelEdit(sender, args);
			}
		}
				/// <summary>
				/// SelectedItem raises SelectedIndexChanged itself, so each focus change notifies
				/// handlers twice.
				/// </summary>
				private void OnFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
				{
					int index = gridView.GetDataSourceRowIndex(e.FocusedRowHandle);
					if (index >= 0 && index < items.Count)
						SelectedItem = items[index];
					else
						SelectedItem = null;
					OnSelectedIndexChanged();
				}
	}
	/// <summary>
	/// Represents any control that can host other WinForms controls.
	/// Supports skinning.
	/// </summary>
	public class SkinableContainer : UserControl
	{
		private bool useSkinForeColor = true;
		private Color originalForeColor;

		/// <summary>
		/// Keeps the designer or default fore color so it can be restored when skin colors are
		/// turned off.
		/// </summary>
		public SkinableContainer()
		{
			originalForeColor = this.ForeColor;
		}
		/// <summary>
		/// Subscribes only once a handle exists and applies the current style immediately so the
		/// first paint already matches.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
			if (service != null)
			{
				service.StyleChanged += new EventHandler(VisualStyleService_StyleChanged);
				OnDefaultStyleChanged(service);
			}
		}

		/// <summary>
		/// Unsubscribing is harmless even if OnHandleCreated never subscribed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
			if (service != null)
			{
				service.StyleChanged -= new EventHandler(VisualStyleService_StyleChanged);
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Gets or sets a value indicating whether control should use skins for fore color
		/// </summary>
		protected bool UseSkinForeColor
		{
			get { return useSkinForeColor; }
			set
			{
				// Reapplies colors only on a real change, and only when the style service is
				// available.
				if (useSkinForeColor != value)
				{
					useSkinForeColor = value;
					IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
					if (service != null)
					{
						OnDefaultStyleChanged(service);
					}
				}
			}
		}

		private void VisualStyleService_StyleChanged(object sender, EventArgs e)
		{
			OnDefaultStyleChanged((IVisualStyleService)sender);
		}

		/// <summary>
		/// Invoked when service style changed
		/// </summary>
		protected virtual void OnDefaultStyleChanged(IVisualStyleService visualStyleService)
		{
			// Background always follows the skin; only the fore color depends on UseSkinForeColor.
			this.BackColor = visualStyleService.GetColor(SkinColors.Background);
			if (UseSkinForeColor)
				this.ForeColor = visualStyleService.GetColor(SkinColors.ButtonText);
			else
				this.ForeColor = originalForeColor;
		}
	}
	/// <summary>
	/// Represents an item displayed in the SkinableListView whithin a text label.
	/// </summary>
	public class SkinableListViewItem
	{
		private Font font;
		private DataRow row;
		private SkinableListView parent;
		private bool selected;
		private ObservableCollection<SkinableListViewSubItem> subItems;

		public SkinableListViewItem(string text)
		{
			this.subItems = new ObservableCollection<SkinableListViewSubItem>();
			this.subItems.CollectionChanged += new NotifyCollectionChangedEventHandler(subItems_CollectionChanged);
			// Added before Row is set, so the change handler returns early and the first column is
			// filled later by AssignRow.
			this.subItems.Add(new SkinableListViewSubItem() { Text = text });
		}
		/// <summary>
		/// Gets or sets a value indicating the font to apply to the text displayed by the item.
		/// </summary>
		public Font Font
		{
			// Parent must be set before reading Font when no font is assigned, or this throws.
			get { return font ?? Parent.Font; }
			set { font = value; }
		}
		public DataRow Row
		{
			get { return row; }
			set
			{
				row = value;
				AssignRow();
			}
		}
		
		/// <summary>
		/// Gets the parent list
		/// </summary>
		public SkinableListView Parent
		{
			get { return parent; }
			set { parent = value; }
		}
		/// <summary>
		/// Gets a value indicating whether item is selected.
		/// </summary>
		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}
		/// <summary>
		/// Gets the collections of subitems
		/// </summary>
		public ObservableCollection<SkinableListViewSubItem> SubItems
		{
			get { return subItems; }
			private set { subItems = value; }
		}
		public object Tag { get; set; }
		/// <summary>
		/// Gets or sets name
		/// </summary>
		public string Text
		{
			get { return SubItems[0].Text; }
			set
			{
				SubItems[0].Text = value;
				if (row != null)
					AssignRow();
			}
		}
		/// <summary>
		/// Starts item edit.
		/// </summary>
		public void BeginEdit()
		{
			((GridView)this.Parent.MainView).ShowEditor();
		}
		private void AssignRow()
		{
			// Writes every sub-item into the row in order; the table needs at least SubItems.Count
			// columns or ItemArray assignment fails.
			object[] rows = new object[SubItems.Count];
			for (int i = 0; i < SubItems.Count; i++)
				rows[i] = SubItems[i].Entry;
			row.ItemArray = rows;
		}
		/// <summary>
		/// Adding a sub-item beyond the table width adds one data column named after the last grid
		/// column's caption, then either rebuilds grid columns or binds that column by field name.
		/// </summary>
		void subItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Items not yet added to a list have no row or parent, so sub-item changes are only
			// kept in memory.
			if (row == null || this.parent == null)
				return;

			if (((ObservableCollection<SkinableListViewSubItem>)sender).Count>row.Table.Columns.Count)
			{
				int i = parent.Columns.Count - 1;
				GridColumn column = parent.Columns[i];
				DataColumn dc = row.Table.Columns.Add(column.Caption);
				if (row.Table.Columns.Count!=parent.Columns.Count)
					((GridView)parent.MainView).PopulateColumns();
				else
					column.FieldName = dc.ColumnName;
			}
			AssignRow();
		}
		}
	/// <summary>
	/// Represents the collection of items in the SkinableListView.
	/// </summary>
	public class SkinableListViewItemCollection : List<SkinableListViewItem>
	{
		/// <summary>
		/// Default field name
		/// </summary>
		public const string DefaultFieldName = "Name";
		/// <summary>
		/// Items in this list and rows in Source share indices; every add and remove must change
		/// both.
		/// </summary>
		private SkinableListView parent;
		private DataTable dataTable;

		internal SkinableListViewItemCollection(SkinableListView parent)
		{
			this.parent = parent;
			Source = new DataTable();
			Source.Columns.Add(SkinableListViewItemCollection.DefaultFieldName);
			}
		/// <summary>
		/// Gets collection source
		/// </summary>
		public DataTable Source
		{
			get { return dataTable; }
			private set { dataTable = value; }
		}

		/// <summary>
		/// Adds a new item to the collection
		/// </summary>
		public SkinableListViewItem Add(string name)
		{
			SkinableListViewItem item = new SkinableListViewItem(name);
			Add(item);
			return item;
		}
		/// <summary>
		/// Adds a new item to the collection
		/// </summary>
		public new void Add(SkinableListViewItem item)
		{
			// Parent is set first so the item can reach the grid when its Row is assigned.
			item.Parent = this.parent;
			base.Add(item);
			// A new blank row is appended and immediately filled from the item's sub-items.
			item.Row = Source.Rows.Add();
			parent.RefreshDataSource();
		}
		/// <summary>
		/// Removes the specified item
		/// </summary>
		public new void RemoveAt(int index)
		{
			// Row is removed before the item so both stay index-aligned; an out-of-range index
			// throws before the list is touched.
			Source.Rows.RemoveAt(index);
			base.RemoveAt(index);
			}
		/// <summary>
		/// Removes the specified item.
		/// </summary>
		public new void Remove(SkinableListViewItem item)
		{
			// IndexOf returns -1 for an unknown item, which makes RemoveAt throw.
			RemoveAt(IndexOf(item));
		}
	}
		/// <summary>
		/// Wraps a SubItem so the data row holds the shared entry object, not a copy of the text.
		/// </summary>
		public class SkinableListViewSubItem
		{
			public SkinableListViewSubItem()
			{
				this.Entry = new SubItem();
			}
			public string Text
			{
				get
				{
					return ( this.Entry ).Text;
				}
				set
				{
					( this.Entry ).Text = value;
				}
			}
			internal SubItem Entry { get; private set; }
			}
		}
