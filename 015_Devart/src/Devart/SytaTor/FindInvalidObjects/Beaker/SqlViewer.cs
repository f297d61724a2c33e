/*
 * Shows the source text of the items selected in a SqlPreviewViewModel in a read-only code editor
 * and marks each item's span. Every change of SelectedItems rebuilds the text. Items are appended
 * with a blank line between them, and each gets one selection marker shifted to where its text
 * landed. A right click or the Apps key opens a popup menu with Copy, Select All, word wrap and
 * line numbers, and Ctrl+C and Ctrl+A are handled directly. The constructor runs
 * InitializeComponent first because the other two initializers fill the menu and border it
 * creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor.FindInvalidObjects.View;

namespace Devart.SytaTor.FindInvalidObjects.Beaker
{
	internal class SqlViewer : ScalableControl
	{
		/// <summary>
		/// Null if the shell was unloading or had no editor service when the control was built.
		/// </summary>
		private ICodeEditor hiddenEditor;
		private Control editor;
		private SqlPreviewViewModel viewModel;
		private IContainer components;
		private BorderControl border;
		private BarManager barManager;
		private PopupMenu editorPopupMenu;
		private BarButtonItem barButtonItemCopy;
		private BarButtonItem barButtonItemSelectAll;
		private BarCheckItem barButtonItemWrap;
		private BarCheckItem barButtonItemShowNumbers;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		char[] lineSeparators = new [] { '\n' };
		char[] spaceSeparators = new [] { ' ', '\t' };
		public SqlViewer()
		{
			InitializeComponent();
			InitializeImages();
			InitializeEditor();
		}

		/// <summary>
		/// Detaches from any previous view model so only the current one drives the text. The
		/// editor source is created only on the first call, and the text stays empty until
		/// SelectedItems changes.
		/// </summary>
		public void SetViewModel(SqlPreviewViewModel viewModel)
		{
			if (this.viewModel != null)
			{
				this.viewModel.PropertyChanged -= viewModelPropertyChanged;
			}
			this.viewModel = viewModel;
			this.viewModel.PropertyChanged += viewModelPropertyChanged;

			if (hiddenEditor.Source == null)
			{
				ILanguageService languageService = ServiceManager.GetService<ILanguageService>();
				hiddenEditor.Source = languageService.CreateSource();
				hiddenEditor.Source.Moniker = "70F6F492-6BAE-448A-82D2-BCA9D00F9454";
			}
		}

		/// <summary>
		/// Select All and Copy take their caption, hint, image and shortcut from the shared
		/// Standard commands, while the two check items use local strings. Each item also joins
		/// components so Dispose releases it. Skipped while the shell is unloading or has no
		/// images.
		/// </summary>
		private void InitializeImages()
		{
			if (ServiceManager.IsUnloading || ServiceManager.Images == null)
				return;

			this.barManager.Images = ServiceManager.Images.ImageList;

			ICommand command = ServiceManager.Commands.FindCommand("SelectAll", "Standard");
			this.barButtonItemSelectAll.Caption = command.Text;
			this.barButtonItemSelectAll.Hint = command.ToolTip;
			this.barButtonItemSelectAll.ImageIndex = ServiceManager.Images.GetImageIndex(command.ImageId);
			this.barButtonItemSelectAll.ShortcutKeyDisplayString = SytaTorUtils.GetShortcut("Global", command);
			this.editorPopupMenu.AddItem(this.barButtonItemSelectAll);
			this.components.Add(barButtonItemSelectAll);

			command = ServiceManager.Commands.FindCommand("Copy", "Standard");
			this.barButtonItemCopy.Caption = command.Text;
			this.barButtonItemCopy.Hint = command.ToolTip;
			this.barButtonItemCopy.ImageIndex = ServiceManager.Images.GetImageIndex(command.ImageId);
			this.barButtonItemCopy.ShortcutKeyDisplayString = SytaTorUtils.GetShortcut("Global", command);
			this.editorPopupMenu.AddItem(this.barButtonItemCopy);
			this.components.Add(barButtonItemCopy);

			this.barButtonItemWrap.Caption = TextCompareSR.WordWrapCmdText;
			this.barButtonItemWrap.Hint = TextCompareSR.WordWrapCmdTooltip;
			this.barButtonItemWrap.ImageIndex = ServiceManager.Images.GetImageIndex(212);
			this.barButtonItemWrap.Enabled = true;
			this.barButtonItemWrap.CheckBoxVisibility = CheckBoxVisibility.None;
			this.editorPopupMenu.AddItem(this.barButtonItemWrap);
			this.components.Add(barButtonItemWrap);

			this.barButtonItemShowNumbers.Caption = TextCompareSR.ShowLineNumbersCmdText;
			this.barButtonItemShowNumbers.Hint = TextCompareSR.ShowLineNumbersCmdTooltip;
			this.barButtonItemShowNumbers.ImageIndex = ServiceManager.Images.GetImageIndex(218);
			this.barButtonItemShowNumbers.Enabled = true;
			this.barButtonItemShowNumbers.Checked = true;
			this.barButtonItemShowNumbers.CheckBoxVisibility = CheckBoxVisibility.None;
			this.editorPopupMenu.AddItem(this.barButtonItemShowNumbers);
			this.components.Add(barButtonItemShowNumbers);
		}

		/// <summary>
		/// Runs once. It wires the editor's mouse and key events to the menu and shortcut handlers
		/// and docks the editor to fill the border.
		/// </summary>
		private void InitializeEditor()
		{
			if (this.hiddenEditor != null || ServiceManager.IsUnloading || ServiceManager.TextEditors == null)
				return;

			this.hiddenEditor = (ICodeEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.CodeEditor);
			this.hiddenEditor.SetProperty("Inplaced", true);
			this.hiddenEditor.SetProperty("GutterVisible", false);
			this.hiddenEditor.SetProperty("AllowOutlining", true);
			this.hiddenEditor.SetProperty("DrawLineModifiers", false);
			this.hiddenEditor.SetProperty("DrawStatementContours", false);
			this.hiddenEditor.SetProperty("BorderVisible", true);
			this.hiddenEditor.SetProperty("AllowSplit", false);
			this.hiddenEditor.SetProperty("PopupMenuBar", null);
			this.hiddenEditor.SetProperty("BorderVisible", false);
			this.hiddenEditor.SetProperty("ShowLineNumbers", true);
			this.hiddenEditor.ReadOnly = true;

			this.hiddenEditor.MouseAction += Editor_MouseAction;
			this.hiddenEditor.KeyUp += Editor_KeyUp;
			this.hiddenEditor.KeyDown += Editor_KeyDown;

			this.editor = hiddenEditor as Control;
			this.editor.Dock = DockStyle.Fill;
			this.editor.TabIndex = 0;

			this.border.Controls.Add(editor);
		}

		/// <summary>
		/// Old markers and text are cleared first so positions start from the top again; a null
		/// selection leaves the editor empty.
		/// </summary>
		private void viewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "SelectedItems")
			{
				this.hiddenEditor.Markers.RemoveAll();
				hiddenEditor.Text = string.Empty;
				if (this.viewModel.SelectedItems != null)
				{
					List<TextSpan> markers = new List<TextSpan>();
					foreach (SqlViewerViewModelItem item in this.viewModel.SelectedItems)
					{
						// Two line breaks before every item but the first leave one blank line
						// between items.
						if(!hiddenEditor.IsEmpty)
						{
							hiddenEditor.AppendText(Environment.NewLine);
							hiddenEditor.AppendText(Environment.NewLine);
						}
						// Item positions are relative to the item's own text. Adding LinesCount -
						// 1 moves them to the line where that text begins, which is the current
						// last line. With 5 lines already present, item rows 0 to 2 become rows 4
						// to 6 when rows count from zero.
						markers.Add(new TextSpan(item.Position.Left, item.Position.Top + hiddenEditor.LinesCount - 1,
							item.Position.Right, item.Position.Bottom + hiddenEditor.LinesCount - 1));
						hiddenEditor.AppendText(item.SourceText);
					}

					// Markers are added only after all text is in place, inside one
					// BeginUpdate/EndUpdate pair so the editor takes them as a single batch.
					this.hiddenEditor.Markers.BeginUpdate();
					foreach(TextSpan marker in markers)
					{
						this.hiddenEditor.Markers.Add(TextMarkerType.SelectionContext, marker);
					}
					this.hiddenEditor.Markers.EndUpdate();
				}
			}
		}

		private void barButtonItemCopy_ItemClick(object sender, ItemClickEventArgs e)
		{
			MiscUtils.SetDataToClipboard(hiddenEditor.SelectedText, DataFormats.Text);
		}

		private void barButtonItemSelectAll_ItemClick(object sender, ItemClickEventArgs e)
		{
			ICommand command = ServiceManager.Commands.FindCommand("SelectAll", "Standard");
			hiddenEditor.InvokeCommand(command, null);
		}
		
		/// <summary>
		/// Does nothing if the menu is already open. Otherwise it enables Copy only when there is a
		/// selection and Select All only when the editor has text, then shows the menu at a screen
		/// point.
		/// </summary>
		private void ShowContextMenu(ITextEditor lightEditor, Point point)
		{
			if (!editorPopupMenu.Opened)
			{
				barButtonItemCopy.Enabled = !string.IsNullOrEmpty(lightEditor.SelectedText);
				barButtonItemSelectAll.Enabled = !lightEditor.IsEmpty;
				editorPopupMenu.ShowPopup(point);
			}
		}

		private void barButtonItemShowNumbers_ItemClick(object sender, ItemClickEventArgs e)
		{
			hiddenEditor.SetProperty("ShowLineNumbers", barButtonItemShowNumbers.Checked);
		}

		private void barButtonItemWrap_ItemClick(object sender, ItemClickEventArgs e)
		{
			hiddenEditor.SetProperty("WordWrap", barButtonItemWrap.Checked);
		}
		private void Editor_MouseAction(object sender, TextMouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				ShowContextMenu((ITextEditor)sender, System.Windows.Forms.Control.MousePosition);
			}
		}

		/// <summary>
		/// These keys are marked handled so the editor does not also process them; copy takes only
		/// the selected text, as plain text.
		/// </summary>
		private void Editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.C && e.Control)
			{
				e.Handled = true;
				MiscUtils.SetDataToClipboard(hiddenEditor.SelectedText, DataFormats.Text);
				return;
			}
			if (e.KeyCode == Keys.A && e.Control)
			{
				e.Handled = true;
				ICommand command = ServiceManager.Commands.FindCommand("SelectAll", "Standard");
				hiddenEditor.InvokeCommand(command, null);
			}
		}

		/// <summary>
		/// The caret's text position is turned into client coordinates and then into screen
		/// coordinates, as ShowContextMenu expects.
		/// </summary>
		private void Editor_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Apps)
			{
				ITextEditor lightEditor = (ITextEditor)sender;
				var caret = lightEditor.CaretPosition;
				ShowContextMenu(lightEditor, ((Control)sender).PointToScreen(lightEditor.PosToClient(caret.X, caret.Y)));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The editor itself is not created here; InitializeEditor adds it to the border
		/// afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			barManager = new BarManager(components);
			border = new BorderControl();
			barDockControlTop = new BarDockControl();
			barDockControlBottom = new BarDockControl();
			barDockControlLeft = new BarDockControl();
			barDockControlRight = new BarDockControl();
			editorPopupMenu = new PopupMenu(components);
			barButtonItemCopy = new BarButtonItem();
			barButtonItemSelectAll = new BarButtonItem();
			barButtonItemWrap = new BarCheckItem();
			barButtonItemShowNumbers = new BarCheckItem();
			((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
			((System.ComponentModel.ISupportInitialize)editorPopupMenu).BeginInit();
            border.SuspendLayout();
			this.SuspendLayout();
			// 
			// barManager
			// 
			barManager.AllowCustomization = false;
			barManager.AllowQuickCustomization = false;
			barManager.AllowShowToolbarsPopup = false;
			barManager.DockControls.Add(barDockControlTop);
			barManager.DockControls.Add(barDockControlBottom);
			barManager.DockControls.Add(barDockControlLeft);
			barManager.DockControls.Add(barDockControlRight);
			barManager.Form = this;
			barManager.MaxItemId = 0;
			// 
			// barDockControlTop
			// 
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = DockStyle.Top;
			barDockControlTop.Location = new System.Drawing.Point(0, 0);
			barDockControlTop.Size = new System.Drawing.Size(486, 0);
			// 
			// barDockControlBottom
			// 
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = DockStyle.Bottom;
			barDockControlBottom.Location = new System.Drawing.Point(0, 251);
			barDockControlBottom.Size = new System.Drawing.Size(486, 0);
			// 
			// barDockControlLeft
			// 
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = DockStyle.Left;
			barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			barDockControlLeft.Size = new System.Drawing.Size(0, 251);
			// 
			// barDockControlRight
			// 
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = DockStyle.Right;
			barDockControlRight.Location = new System.Drawing.Point(486, 0);
			barDockControlRight.Size = new System.Drawing.Size(0, 251);
			// 
			// editorPopupMenu
			// 
			editorPopupMenu.Manager = this.barManager;
			editorPopupMenu.Name = "editorPopupMenu";
			// 
			// barButtonItemCopy
			// 
			barButtonItemCopy.Id = 1;
			barButtonItemCopy.Name = "buttonItemCopy";
			barButtonItemCopy.ItemClick += new ItemClickEventHandler(barButtonItemCopy_ItemClick);
			// 
			// barButtonItemSelectAll
			// 
			barButtonItemSelectAll.Id = 2;
			barButtonItemSelectAll.Name = "buttonItemSelectAll";
			barButtonItemSelectAll.ItemClick += new ItemClickEventHandler(barButtonItemSelectAll_ItemClick);
			// 
			// barButtonItemWrap
			// 
			barButtonItemWrap.Id = 3;
			barButtonItemWrap.Name = "barButtonItemWrap";
			barButtonItemWrap.ItemClick += new ItemClickEventHandler(barButtonItemWrap_ItemClick);
			// 
			// barButtonItemShowNumbers
			// 
			barButtonItemShowNumbers.Id = 4;
			barButtonItemShowNumbers.Name = "barButtonItemShowNumbers";
			barButtonItemShowNumbers.ItemClick += new ItemClickEventHandler(barButtonItemShowNumbers_ItemClick);
			// 
			// border
			// 
			border.Controls.Add(this.barDockControlLeft);
			border.Controls.Add(this.barDockControlRight);
			border.Controls.Add(this.barDockControlBottom);
			border.Controls.Add(this.barDockControlTop);
			border.Dock = DockStyle.Fill;
			border.Name = "border";
			border.Padding = new Padding(1, 1, 0, 0);
			border.TabIndex = 0;
			// 
			// SqlViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(border);
			this.Name = "SqlViewer";
			this.Size = new System.Drawing.Size(486, 251);
			((System.ComponentModel.ISupportInitialize)barManager).EndInit();
			((System.ComponentModel.ISupportInitialize)editorPopupMenu).EndInit();
            border.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
