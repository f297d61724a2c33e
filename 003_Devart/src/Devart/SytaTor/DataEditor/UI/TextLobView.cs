/*
 * Shows a large text value in an editor from the shell's text editor factory and keeps it in step
 * with a TextLobViewModel in both directions. Editor edits copy text and the modified flag into
 * the model, and model property changes push ReadOnly, Value, ViewWhiteSpaces and WordWrap back
 * into the editor. A status bar caption is bound to the model's StatusText. The editor's font size
 * follows the "Text" option group, and the view subscribes to option changes once the option
 * service exists. Copy, Cut and Paste from the "Standard" group are passed to the shell, and
 * search is handed to the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataEditor.UI
{
  internal class TextLobView : LobViewBase, ITextSearchProvider
  {
    /// <summary>
    /// Names of the commands that UpdateCommand and InvokeCommand pass to the shell.
    /// </summary>
    readonly string[] editingCommands = new string[] { "Copy", "Cut", "Paste" };
		readonly TextLobViewModel model;
    ITextEditor editor;
    IOptionService optionService;

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraBars.BarManager barManager1;
    private DevExpress.XtraBars.Bar statusBar;
    private DevExpress.XtraBars.BarStaticItem lbStatus;
    private DevExpress.XtraBars.BarDockControl barDockControl1;
    private DevExpress.XtraBars.BarDockControl barDockControl2;
    private DevExpress.XtraBars.BarDockControl barDockControl3;
    private DevExpress.XtraBars.BarDockControl barDockControl4;

		/// <summary>
		/// The model is assigned before InitEditor, which reads its properties for the editor's
		/// first state.
		/// </summary>
		public TextLobView(TextLobViewModel model, TextEditorType editorType) {
			this.model = model;
			InitializeComponent();
			
			InitEditor(editorType);
			
			model.PropertyChanged += ModelOnPropertyChanged;
			lbStatus.DataBindings.Add("Caption", model, "StatusText", false, DataSourceUpdateMode.OnPropertyChanged);

			// The first callback subscribes to option changes once the service exists; the second
			// one removes that subscription and clears the field.
			ServiceManager.DoWhenServiceCreated<IOptionService>(s => { optionService = s; s.OptionsChanged += OnOptionsChanged; }, s => { s.OptionsChanged -= OnOptionsChanged; optionService = null; });
		}

		/// <summary>
		/// Each optional property is set only if the editor reports support for it, so editors
		/// without a property are left as they are.
		/// </summary>
		void InitEditor(TextEditorType editorType) {
			Editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(editorType);
			Editor.TextChanged += OnTextChanged;
			
      if (Editor.IsPropertySupported("Inplaced"))
        Editor.SetProperty("Inplaced", true);

      if (Editor.IsPropertySupported("BorderVisible"))
        Editor.SetProperty("BorderVisible", false);

      if (Editor.IsPropertySupported("GutterVisible"))
        Editor.SetProperty("GutterVisible", false);

      if (Editor.IsPropertySupported("AllowBookmarks"))
        Editor.SetProperty("AllowBookmarks", false);

      if (Editor.IsPropertySupported("DrawLineModifiers"))
        Editor.SetProperty("DrawLineModifiers", false);

      if (Editor.IsPropertySupported("AllowSplit"))
        Editor.SetProperty("AllowSplit", false);

      if (Editor.IsPropertySupported("ViewWhiteSpaces"))
        Editor.SetProperty("ViewWhiteSpaces", model.ViewWhiteSpaces);

      if (Editor.IsPropertySupported("WordWrap"))
        Editor.SetProperty("WordWrap", model.WordWrap);

      Editor.ReadOnly = model.ReadOnly;
      Editor.Text = model.Value;

			// The created editor must be a Control, or this cast throws InvalidCastException.
			var view = (Control)Editor;
			this.SuspendLayout();
			view.Dock = DockStyle.Fill;
    	Controls.Add(view);
			// Brings the editor to the front so that it fills the space left by the bar dock controls.
			view.BringToFront();
    	FixEditorFont();
			this.ResumeLayout();
		}

    /// <summary>
    /// Only Copy, Cut and Paste in the "Standard" group go to the shell's command target; all other
    /// commands go to the base class.
    /// </summary>
    public override CommandStatus UpdateCommand(ICommand command, object client) {
      if (editingCommands.Contains(command.Name) && command.Group == "Standard")
        return ServiceManager.Commands.UpdateCommand(command, client, new ICommandTarget[] { ServiceManager.Shell as ICommandTarget }.Collect());
      return base.UpdateCommand(command, client);
    }

    public override CommandStatus InvokeCommand(ICommand command, object client) {
      if (editingCommands.Contains(command.Name) && command.Group == "Standard")
        return ServiceManager.Commands.InvokeCommand(command, client, new ICommandTarget[] { ServiceManager.Shell as ICommandTarget }.Collect());
      return base.InvokeCommand(command, client);
    }

		/// <summary>
		/// Keeps the editor's font family and style and takes only the size from the "Text"
		/// options; for example, a 10pt font becomes 12pt when FontSize is 12.
		/// </summary>
		void FixEditorFont() {
			var options = (IEditorStylesOptionGroup)ServiceManager.Options.GetOptionGroup("Text");

      if (Editor.IsPropertySupported("Font")) {
        Devart.Shell.Common.Utils.WinUtils.FixFPU();
        var font = (System.Drawing.Font)Editor.GetProperty("Font");
        Editor.SetProperty("Font", new Font(font.FontFamily, options.FontSize, font.Style));
      }
		}
		
		/// <summary>
		/// Modified is reset after the text is cleared, so the empty text does not count as a user
		/// change.
		/// </summary>
		internal void ClearView() {
			Editor.Text = string.Empty;
			Editor.Modified = false;
		}

		private ITextEditor Editor {
			get { return editor; }
			set { editor = value; }
		}

		void OnOptionsChanged(object sender, OptionsChangedEventArgs e) {
			if (e.OptionGroupId == "Text")
				FixEditorFont();
		}

		/// <summary>
		/// Copies text and modified state into the model after each editor change.
		/// </summary>
		void OnTextChanged(object sender, TextChangedEventArgs e) {
			model.Value = Editor.Text;
			model.TextModified = Editor.Modified;
		}

		void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "ReadOnly")
				Editor.ReadOnly = model.ReadOnly;
			else if (e.PropertyName == "Value")
				Editor.Text = model.Value;
			else if (e.PropertyName == "ViewWhiteSpaces") {
        if (Editor.IsPropertySupported("ViewWhiteSpaces"))
          Editor.SetProperty("ViewWhiteSpaces", model.ViewWhiteSpaces);
      } else if (e.PropertyName == "WordWrap") {
        if (Editor.IsPropertySupported("WordWrap"))
          Editor.SetProperty("WordWrap", model.WordWrap);
      }
		}

		#region ITextSearchProvider Members

		/// <summary>
		/// These members forward to the editor, so it must also implement ITextSearchProvider, or
		/// the cast throws.
		/// </summary>
		public int ItemCount {
			get { return ((ITextSearchProvider)Editor).ItemCount; }
		}

		public ITextSearchProvider NextTarget {
			get { return ((ITextSearchProvider)Editor).NextTarget; }
		}

    public ITextSearchProvider SearchTarget {
			get { return ((ITextSearchProvider)Editor).SearchTarget; }
		}

		#endregion

    /// <summary>
    /// Removes the option-change subscription if it is still active, so the service does not call a
    /// disposed view.
    /// </summary>
    protected override void Dispose(bool disposing) {
			if (disposing && optionService != null) {
				optionService.OptionsChanged -= OnOptionsChanged;
				optionService = null;
			}
			if (disposing && (components != null)) {
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
      this.statusBar = new DevExpress.XtraBars.Bar();
      this.lbStatus = new DevExpress.XtraBars.BarStaticItem();
      this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
      this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
      this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
      this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
      ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
      this.SuspendLayout();
      // 
      // barManager1
      // 
      this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.statusBar});
      this.barManager1.DockControls.Add(this.barDockControl1);
      this.barManager1.DockControls.Add(this.barDockControl2);
      this.barManager1.DockControls.Add(this.barDockControl3);
      this.barManager1.DockControls.Add(this.barDockControl4);
      this.barManager1.Form = this;
      this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.lbStatus});
      this.barManager1.MaxItemId = 1;
      this.barManager1.StatusBar = this.statusBar;
      // 
      // statusBar
      // 
      this.statusBar.BarName = "statusBar";
      this.statusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
      this.statusBar.DockCol = 0;
      this.statusBar.DockRow = 0;
      this.statusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
      this.statusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.lbStatus)});
      this.statusBar.OptionsBar.AllowQuickCustomization = false;
      this.statusBar.OptionsBar.DrawDragBorder = false;
      this.statusBar.OptionsBar.UseWholeRow = true;
      // 
      // lbStatus
      // 
      this.lbStatus.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
      this.lbStatus.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.lbStatus.Id = 0;
      this.lbStatus.Name = "lbStatus";
      // 
      // barDockControl1
      // 
      this.barDockControl1.CausesValidation = false;
      this.barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
      this.barDockControl1.Location = new System.Drawing.Point(0, 0);
      this.barDockControl1.Manager = this.barManager1;
      this.barDockControl1.Size = new System.Drawing.Size(150, 0);
      // 
      // barDockControl2
      // 
      this.barDockControl2.CausesValidation = false;
      this.barDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControl2.Location = new System.Drawing.Point(0, 125);
      this.barDockControl2.Manager = this.barManager1;
      this.barDockControl2.Size = new System.Drawing.Size(150, 25);
      // 
      // barDockControl3
      // 
      this.barDockControl3.CausesValidation = false;
      this.barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControl3.Location = new System.Drawing.Point(0, 0);
      this.barDockControl3.Manager = this.barManager1;
      this.barDockControl3.Size = new System.Drawing.Size(0, 125);
      // 
      // barDockControl4
      // 
      this.barDockControl4.CausesValidation = false;
      this.barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControl4.Location = new System.Drawing.Point(150, 0);
      this.barDockControl4.Manager = this.barManager1;
      this.barDockControl4.Size = new System.Drawing.Size(0, 125);
      // 
      // TextLobView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.barDockControl3);
      this.Controls.Add(this.barDockControl4);
      this.Controls.Add(this.barDockControl2);
      this.Controls.Add(this.barDockControl1);
      this.Name = "TextLobView";
      ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
	}
}
