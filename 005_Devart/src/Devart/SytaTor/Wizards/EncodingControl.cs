using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.DataImport;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System.ComponentModel;
using System.Globalization;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Presents a view to select encoding.
	/// </summary>
	internal class EncodingControl : ScalableControl
	{
		/// <summary>
		/// Encoding combobox.
		/// </summary>
		protected ComboBoxEdit cbEncoding;
		/// <summary>
		/// Encoding description label.
		/// </summary>
		protected LabelControl lbEncoding;

		/// <summary>
		/// Filled by FillEncodings and indexed by the combo box's SelectedIndex, so both must hold
		/// the same items in the same order.
		/// </summary>
		private List<EncodingInfo> encodings;
		private bool modified;
		private TableLayoutPanel tlpOptions;
		private EventHandler encodingChanged;
		private bool showUnicode;
		private IDataImport dataImport;

		/// <summary>
		/// Initializes a new instance of the <see cref="EncodingControl"/> class.
		/// </summary>
		public EncodingControl()
		{
			InitializeComponent();

			InitializeLocale();

			ShowUnicode = true;
		}

		/// <summary>
		/// Occurs when selected encoding is changed.
		/// </summary>
		public event EventHandler EncodingChanged
		{
			add
			{
				encodingChanged += value;
			}
			remove
			{
				encodingChanged -= value;
			}
		}

		/// <summary>
		/// Gets selected encoding.
		/// </summary>
		/// <value>Encoding instance.</value>
		public Encoding SelectedEncoding
		{
			get
			{
				// Assumes FillEncodings has run and an item is selected; an index of -1 would
				// throw.
				return encodings[cbEncoding.SelectedIndex].GetEncoding();
			}
		}

		/// <summary>
		/// Gets value indicating that value of the <c>SelectedEncoding</c> property was changed.
		/// </summary>
		public bool Modified
		{
			get
			{
				// Compares Encoding instances with reference equality, so an equal encoding held
				// as a different instance still counts as modified.
				return modified || SelectedEncoding != GetEncoding(DataImport.Options);
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether Unicode encodings will be displayed in the encoding list.
		/// </summary>
		/// <value>
		/// Set to <c>True</c> to enable display of Unicode encodings; otherwise, set to <c>False</c>.
		/// </value>
		public bool ShowUnicode
		{
			get
			{
				return showUnicode;
			}
			set
			{
				showUnicode = value;
			}
		}

		/// <summary>
		/// Gets or sets the data import whose options receive the selected encoding.
		/// </summary>
		public IDataImport DataImport
		{
			get { return dataImport; }
			set { dataImport = value; }
		}

		/// <summary>
		/// Sets default control values according to the import rule.
		/// </summary>
		/// <param name="reload">Specifies whether current options values should be reloaded.</param>
		/// <param name="options">Import rule.</param>
		public void LoadState(bool reload, IOptionGroup options)
		{
			// Cleared even when reload is false, so a non-reloading call still resets the modified
			// flag.
			modified = false;
			if (!reload)
				return;

			FillEncodings(cbEncoding);

			Encoding encoding = GetEncoding(options);

			// If no code page matches, the selection stays on the system default chosen by
			// FillEncodings.
			for (int i = 0; i < encodings.Count; i++)
			{
				// Throws when the options hold no Encoding, because GetEncoding then returns null.
				if (encodings[i].CodePage == encoding.CodePage)
				{
					cbEncoding.SelectedIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Saves current control state to the passed class.
		/// </summary>
		/// <param name="options">Class to save control state to.</param>
		public void SaveState(IOptionGroup options)
		{
			options.SetValue("Encoding", encodings[cbEncoding.SelectedIndex].GetEncoding());
		}

		private static Encoding GetEncoding(IOptionGroup options)
		{
			return options.GetValue("Encoding") as Encoding;
		}

		private static void SetEncoding(IOptionGroup options, Encoding value)
		{
			options.SetValue("Encoding", value);
		}

		private void FillEncodings(ComboBoxEdit cbEncodings)
		{
			// The list is rebuilt on every call, so any filtering below must be redone each time.
			encodings = FileUtils.GetSystemEncodings(true);

			if (!ShowUnicode)
			{
				int unicodeCodePage = Encoding.Unicode.CodePage;
				int utf32CodePage = Encoding.UTF32.CodePage;
				int utf7CodePage = Encoding.UTF7.CodePage;
				int utf8CodePage = Encoding.UTF8.CodePage;
				int utf16CodePage = Encoding.BigEndianUnicode.CodePage;
				for (int i = 0; i < encodings.Count; i++)
				{
					if (encodings[i].CodePage == unicodeCodePage || encodings[i].CodePage == utf32CodePage
						|| encodings[i].CodePage == utf7CodePage || encodings[i].CodePage == utf8CodePage
						|| encodings[i].CodePage == utf16CodePage)
					{
						encodings.RemoveAt(i);
						// Restarting from zero after a removal means entries shifted into the
						// freed slot are still checked, at the cost of rescanning the list.
						i = 0;
						continue;
					}
				}
			}

			int defaultEncoding = 0;

			cbEncodings.BeginInit();
			// Detached while the list is filled so that setting the default selection does not
			// write to DataImport.Options or raise EncodingChanged.
			cbEncodings.SelectedIndexChanged -= cbEncoding_SelectedIndexChanged;
			cbEncodings.Properties.Items.Clear();
			for (int i = 0; i < encodings.Count; i++)
			{
				EncodingInfo encodingInfo = encodings[i];

				if (encodingInfo.CodePage == Encoding.Default.CodePage)
					defaultEncoding = i;

				// The combo box is cleared before filling, so the list index and the combo box
				// index line up.
				cbEncodings.Properties.Items.Add(encodingInfo.DisplayName + " - Codepage " +
					encodingInfo.CodePage.ToString(CultureInfo.CurrentCulture));
			}
			cbEncodings.SelectedIndex = defaultEncoding;
			cbEncodings.SelectedIndexChanged += cbEncoding_SelectedIndexChanged;
			cbEncodings.EndInit();
		}

		private void InitializeComponent()
		{
			this.cbEncoding = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbEncoding = new DevExpress.XtraEditors.LabelControl();
			this.tlpOptions = new TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.cbEncoding)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbEncoding.Properties)).BeginInit();
			this.tlpOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbEncoding
			// 
			this.cbEncoding.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right));
			this.cbEncoding.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.cbEncoding.Name = "cbEncoding";
			this.cbEncoding.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbEncoding.Properties.AutoHeight = true;
			this.cbEncoding.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbEncoding.Size = new System.Drawing.Size(260, 20);
			this.cbEncoding.TabIndex = 2;
			this.cbEncoding.SelectedIndexChanged += new System.EventHandler(this.cbEncoding_SelectedIndexChanged);
			// 
			// lbEncoding
			// 
			this.lbEncoding.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbEncoding.Location = new System.Drawing.Point(0, 0);
			this.lbEncoding.Margin = new System.Windows.Forms.Padding(0);
			this.lbEncoding.Name = "lbEncoding";
			this.lbEncoding.Size = new System.Drawing.Size(47, 13);
			this.lbEncoding.TabIndex = 1;
			this.lbEncoding.Text = "&Encoding:";
			// 
			// tlpOptions
			//
			this.tlpOptions.AutoSize = true;
			this.tlpOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tlpOptions.ColumnCount = 1;
			this.tlpOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tlpOptions.Controls.Add(this.lbEncoding, 0, 0);
			this.tlpOptions.Controls.Add(this.cbEncoding, 0, 1);
			this.tlpOptions.Dock = DockStyle.Fill;
			this.tlpOptions.Location = new System.Drawing.Point(0, 0);
			this.tlpOptions.Name = "tlpOptions";
			this.tlpOptions.RowCount = 2;
			this.tlpOptions.RowStyles.Add(new RowStyle());
			this.tlpOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tlpOptions.Size = new System.Drawing.Size(260, 37);
			this.tlpOptions.TabIndex = 0;
			// 
			// EncodingControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tlpOptions);
			this.Name = "EncodingControl";
			this.Size = new System.Drawing.Size(260, 37);
			((System.ComponentModel.ISupportInitialize)(this.cbEncoding.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbEncoding)).EndInit();
			this.tlpOptions.ResumeLayout(false);
			this.tlpOptions.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void cbEncoding_Popup(object sender, EventArgs e)
		{
			Control popup = ((IPopupControl) this.cbEncoding).PopupWindow;
			if (popup != null)
				popup.Width = cbEncoding.Width;
		}

		private void InitializeLocale()
		{
			this.lbEncoding.Text = Devart.SytaTor.DataExportImportRes.EncodingControl_lbEncoding_Text;
		}

		private void cbEncoding_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Writes to the import options straight away, so DataImport must be set before the
			// user can change the selection.
			this.DataImport.Options.SetValue("Encoding", this.SelectedEncoding);
			this.modified = true;
			encodingChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
