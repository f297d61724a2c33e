/*
 * Provides the options page for a JSON import: an encoding selector plus a grid that previews the
 * imported data. Loading and saving options are passed straight to the encoding control. Loader
 * errors are raised through ShowInfo as error messages. When the encoding changes, the handler
 * sets a flag and raises ReloadPreview. The next LoadPreview call that receives a DataTable fills
 * the grid, gives focus back to the encoding control and clears the flag.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using Devart.Shell.Controls;

using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;

using Devart.SytaTor.DataExportImport.DataImport.Interfaces;
using Devart.SytaTor.DataExportImport.DataImport.Wizards.Controls;

using Devart.SytaTor.DataImport;
using Devart.Shell;

namespace Devart.SytaTor.Wizards
{
	internal class JsonOptionsControl : ScalableControl, IOptionsView
	{
		#region Events

		public event EventHandler ReloadPreview;

		public event EventHandler<InfoMessageEventArgs> ShowInfo;

		/// <summary>
		/// If ShowInfo has no subscribers, nothing is raised.
		/// </summary>
		private void OnShowInfo(bool Error, string message, bool NeedConvert)
		{
			ShowInfo?.Invoke(this, new InfoMessageEventArgs(Error, message, NeedConvert));
		}

		private void OnReloadInfo()
		{
			ReloadPreview?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Fields

		private CustomGridView _previewView;
		private EncodingControl encodingControl;
		private TableLayoutPanel tlpLeftOptions;
		/// <summary>
		/// Set by an encoding change and cleared by the next LoadPreview call that receives a
		/// DataTable.
		/// </summary>
		private bool reloadPreview;

		#endregion

		#region .ctors

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public JsonOptionsControl(IDataImport dataImport)
		{
			DataImport = dataImport;
			InitializeComponent();
			InitLeftLayout();
			// This must run after InitializeComponent, which creates encodingControl and sets its
			// DataImport to null.
			encodingControl.DataImport = dataImport;
			InitializePreviewControl();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Only changes made in the encoding control count as modifications.
		/// </summary>
		public bool Modified => encodingControl.Modified;

		public string HelpKeyword => DbHelpKeywords.DataImportXMLOptions;

		private IDataImport _dataImport;

		private IDataImport DataImport
		{
			get
			{
				return _dataImport;
			}

			set
			{
				_dataImport = value;
			}
		}

		private Control _previewControl;

		public Control PreviewControl
		{
			get => _previewControl;
			private set => _previewControl = value;
		}

		#endregion

		#region IOptionsControl

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PreviewLoader CreatePreviewLoader()
		{
			// Each call builds a new loader from the import's current options.
			return new JsonPreviewLoader(DataImport.Options);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void LoadState(bool reload, IOptionGroup options)
		{
			encodingControl.LoadState(reload, options);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SaveState(IOptionGroup options)
		{
			encodingControl.SaveState(options);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void BeginLoadPreview()
		{
			((CustomGridControl)PreviewControl).DataSource = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void LoadPreview(object data)
		{
			DataTable dataTable = data as DataTable;
			// Data that is not a DataTable is ignored: the grid stays as it is and reloadPreview
			// stays set.
			if (dataTable == null)
			{
				return;
			}
			CustomGridControl gridControl = (CustomGridControl)PreviewControl;
			CustomGridView view = (CustomGridView)gridControl.MainView;
			// Column setup is batched between BeginUpdate and EndUpdate. Because EndUpdate is in
			// the finally block, it runs even if column population throws.
			view.BeginUpdate();
			try
			{
				view.PopulateColumns(dataTable);
				gridControl.DataSource = dataTable;
				for (int i = 0; i < dataTable.Columns.Count; i++)
				{
					view.Columns[i].OptionsColumn.AllowEdit = false;
					// Cells cannot be edited, but each column may still be grouped and sorted.
					view.Columns[i].OptionsColumn.AllowGroup = DefaultBoolean.True;
					view.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.True;
					view.Columns[i].Caption = dataTable.Columns[i].Caption;
					int width = view.Columns[i].GetBestWidth();
					// Adds 10 pixels of padding to the best-fit width, so a best width of 85
					// becomes 95.
					view.Columns[i].Width = width + 10;
				}
			}
			finally
			{
				view.EndUpdate();
			}
			// Focus goes back to the encoding control only when the preview was reloaded because
			// the encoding changed.
			if (reloadPreview)
			{
				encodingControl.Focus();
				reloadPreview = false;
			}
		}

		void IOptionsView.OnPreviewLoaderError(ErrorEventArgs e)
		{
			// Only the exception message is shown, flagged as an error with NeedConvert set to
			// false.
			OnShowInfo(true, e.GetException().Message, false);
		}

		/// <summary>
		/// This view ignores wait notifications.
		/// </summary>
		public void EndWait()
		{
		}

		public void BeginWait()
		{
		}

		#endregion

		#region Private methods

		private void InitializePreviewControl()
		{
			// The preview factory's grid is cast to CustomGridControl, and its main view is kept
			// in _previewView.
			CustomGridControl grid = (CustomGridControl)ControlsUtils.CreatePreview(PreviewType.Grid);
			_previewView = (CustomGridView)grid.MainView;
			PreviewControl = grid;
		}

		private void InitializeComponent()
		{
			tlpLeftOptions = new System.Windows.Forms.TableLayoutPanel();
			encodingControl = new EncodingControl();
			tlpLeftOptions.SuspendLayout();
			SuspendLayout();
			tlpLeftOptions.AutoSize = true;
			tlpLeftOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpLeftOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tlpLeftOptions.Controls.Add(this.encodingControl, 0, 0);
			tlpLeftOptions.Location = new System.Drawing.Point(0, 0);
			tlpLeftOptions.Name = "tlpOptions";
			tlpLeftOptions.RowCount = 1;
			tlpLeftOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLeftOptions.Size = new System.Drawing.Size(260, 45);
			tlpLeftOptions.TabIndex = 0;
			//
			// encodingControl
			//
			this.encodingControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.encodingControl.AutoSize = true;
			this.encodingControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.encodingControl.DataImport = null;
			this.encodingControl.Location = new System.Drawing.Point(0, 0);
			this.encodingControl.Margin = new System.Windows.Forms.Padding(0);
			this.encodingControl.Name = "encodingControl";
			this.encodingControl.ScaleControls = true;
			this.encodingControl.ShowUnicode = true;
			this.encodingControl.Size = new System.Drawing.Size(260, 37);
			this.encodingControl.TabIndex = 1;
			this.encodingControl.UseCustomActiveControlTracking = false;
			this.encodingControl.EncodingChanged += new System.EventHandler(this.encodingControl_EncodingChanged);
			//
			// JsonOptionsControl
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			Controls.Add(tlpLeftOptions);
			Name = "JsonOptionsControl";
			Size = new System.Drawing.Size(263, 48);
			tlpLeftOptions.ResumeLayout(false);
			tlpLeftOptions.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		private void InitLeftLayout()
		{
		}

		private void encodingControl_EncodingChanged(object sender, EventArgs e)
		{
			// The flag is set before the event is raised, so the next LoadPreview can tell that
			// this reload came from an encoding change.
			reloadPreview = true;
			OnReloadInfo();
		}

		#endregion
	}
}
