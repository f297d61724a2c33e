/*
 * Hosts a code editor that can show a navigation bar of two combos above the text, and tells a
 * bound ICodeSource about edits. Text changes and replacements mark the source dirty. Caret moves
 * restart a 300 ms timer; its tick has the navigation bar provider synchronize with the caret and
 * refreshes both combos. Picking a combo entry calls the provider's Navigate, with two flags set
 * so that the caret move and the programmatic combo updates do not feed back into each other. The
 * bar and its provider are built lazily the first time ShowNavigationBar is turned on, and a
 * provider is created only if Source is already assigned by then.
 */
using QWhale.Editor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.LanguageService;
using Devart.Common;
using Devart.Shell.Controls;
using QWhale.Common;
using QWhale.Editor.TextSource;
using QWhale.Syntax.CodeCompletion;
using Devart.Shell;

namespace jQO2
{
	internal sealed class CodeEditorControl : ykTX, ICodeEditor, ITextEditor, IComponent, IWin32Window, IPropertyProvider, ICommandTarget, IHelpContextProvider
	{
		/// <summary>
		/// Flag bit cleared from the ITextNotify state of tklp.Source in ReplaceText and, when the
		/// source is dirty, in FinishCompoundAction.
		/// </summary>
		private const NotifyState TextChangedState = (NotifyState)0x80000;

		private Panel navigationBarPanel;

		private ImageComboBoxEdit objectsComboBox;

		private ImageComboBoxEdit membersComboBox;

		private ICodeNavigationBarProvider navigationBarProvider;

		private ICodeSource codeSource;

		/// <summary>
		/// Set to false while SynchronizeNavigationBar changes combo selections in code, so
		/// NavigateTo does not call the provider's Navigate for those changes.
		/// </summary>
		private bool navigateOnSelect;

		/// <summary>
		/// Set to false while NavigateTo calls Navigate, so the caret move it causes does not
		/// restart synchronizeTimer.
		/// </summary>
		private bool synchronizeOnCaretMove;

		/// <summary>
		/// Debounce timer: each caret move restarts it, so synchronization runs once the caret has
		/// rested for the full interval. It exists only after InitializeNavigationBar.
		/// </summary>
		private System.Windows.Forms.Timer synchronizeTimer;

		/// <summary>
		/// Calls PkYU(true) on every edit of tklp.Source, the same call SetProperty makes for
		/// "DrawStatementContours", so that property starts out true.
		/// </summary>
		public CodeEditorControl()
		{
			navigateOnSelect = true;
			synchronizeOnCaretMove = true;
			tklp.Gutter.Visible = false;
			tklp.nkYQ(boolValue: true);
			foreach (ISyntaxEdit edit in tklp.Source.Edits)
			{
				((CustomSyntaxEdit)(object)edit).PkYU(value: true);
			}
			this.RegisterCommandHandlers("MoveToNavigationBar", "TextEditor", (CommandHandler)ExecuteMoveToNavigationBar, (CommandHandler)QueryMoveToNavigationBarStatus);
		}

		/// <summary>
		/// Handlers are unhooked before their objects are disposed, so no event reaches this
		/// control during teardown. The provider is disposed inside the timer block; both are
		/// created only in InitializeNavigationBar.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (synchronizeTimer != null)
				{
					synchronizeTimer.Tick -= new System.EventHandler(OnSynchronizeTimerTick);
					synchronizeTimer.Dispose();
					synchronizeTimer = null;
					if (navigationBarProvider != null)
					{
						navigationBarProvider.SynchRequired -= new System.EventHandler(OnSynchronizationRequired);
						((System.IDisposable)navigationBarProvider).Dispose();
					}
				}
				if (membersComboBox != null)
				{
					membersComboBox.CloseUp -= new DevExpress.XtraEditors.Controls.CloseUpEventHandler(OnComboBoxCloseUp);
					membersComboBox.KeyDown -= new KeyEventHandler(OnComboBoxKeyDown);
				}
				if (objectsComboBox != null)
				{
					objectsComboBox.CloseUp -= new DevExpress.XtraEditors.Controls.CloseUpEventHandler(OnComboBoxCloseUp);
					objectsComboBox.KeyDown -= new KeyEventHandler(OnComboBoxKeyDown);
				}
				if (codeSource != null)
				{
					((System.IDisposable)codeSource).Dispose();
					codeSource = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The bar is built only once: the first time the value is true, AllowNavigationBar holds
		/// and no panel exists yet. Later changes only recompute visibility.
		/// </summary>
		internal override bool ShowNavigationBar
		{
			set
			{
				base.ShowNavigationBar = value;
				if (value && AllowNavigationBar && navigationBarPanel == null)
				{
					InitializeNavigationBar();
					LocalizeNavigationBar();
				}
				if (navigationBarPanel != null)
				{
					UpdateNavigationBarVisibility();
				}
			}
		}

		internal override bool HideNavigationBarIfEmpty
		{
			set
			{
				base.HideNavigationBarIfEmpty = value;
				if (navigationBarPanel != null)
				{
					UpdateNavigationBarVisibility();
				}
			}
		}

		/// <summary>
		/// Returns false until the bar has been built.
		/// </summary>
		private bool IsNavigationBarVisible()
		{
			if (navigationBarPanel != null)
			{
				return navigationBarPanel.Visible;
			}
			return false;
		}

		public override object GetProperty(string name)
		{
			if (name == "DrawStatementContours")
			{
				return tklp.bkYx();
			}
			return base.GetProperty(name);
		}

		public ITextSourceEventsProvider CreateEventsProvider()
		{
			return ((CustomTextStrings)(object)tklp.Source.Lines).Events;
		}

		/// <summary>
		/// Clears the flag before the base replace runs and marks the source dirty afterwards. The
		/// base result is discarded, and true is returned in every case.
		/// </summary>
		public override bool ReplaceText(Point start, Point end, string newText)
		{
			((ITextNotify)tklp.Source).State &= ~TextChangedState;
			base.ReplaceText(start, end, newText);
			if (codeSource != null)
			{
				codeSource.IsDirty = true;
			}
			return true;
		}

		/// <summary>
		/// The value is unboxed to bool, so a value of any other type throws InvalidCastException.
		/// It is applied to every edit of the source.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (name == "DrawStatementContours")
			{
				foreach (ISyntaxEdit edit in tklp.Source.Edits)
				{
					((CustomSyntaxEdit)(object)edit).PkYU((bool)value);
				}
			}
			else
			{
				base.SetProperty(name, value);
			}
		}

		/// <summary>
		/// Adds the code source's help context as a sub-context when the source provides one that
		/// is not null.
		/// </summary>
		protected override IHelpContext CreateHelpContext()
		{
			IHelpContext iHelpContext = base.CreateHelpContext();
			if (codeSource != null)
			{
				IHelpContextProvider helpContextProvider = codeSource as IHelpContextProvider;
				if (helpContextProvider != null && helpContextProvider.HelpContext != null)
				{
					iHelpContext.SubContexts.Add(helpContextProvider.HelpContext);
				}
			}
			return iHelpContext;
		}

		/// <summary>
		/// Stop followed by Start resets the countdown. Example: caret moves at 0 ms and 200 ms
		/// lead to one synchronization at about 500 ms, not two.
		/// </summary>
		protected override void OnCaretPositionChanged(bool horizontal)
		{
			if (ShowNavigationBar && synchronizeOnCaretMove)
			{
				synchronizeTimer.Stop();
				synchronizeTimer.Start();
			}
			base.OnCaretPositionChanged(horizontal);
		}

		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			LayoutNavigationBar();
		}

		protected override void OnTextChanged(int EvtFlag, int Pos, int OldLen, int NewLen, int OldLines, int NewLines)
		{
			if (codeSource != null)
			{
				codeSource.IsDirty = true;
			}
			base.OnTextChanged(EvtFlag, Pos, OldLen, NewLen, OldLines, NewLines);
		}

		/// <summary>
		/// Splits the control width between the two combos with a 6-pixel gap. Example: Width 800
		/// gives num 397, so the members combo starts at 0 + 397 + 6 = 403 and ends at 800. Integer
		/// division makes Width 801 give the same 397.
		/// </summary>
		private void LayoutNavigationBar()
		{
			if (navigationBarPanel != null)
			{
				navigationBarPanel.SuspendLayout();
				int num = base.Width / 2 - 3;
				objectsComboBox.Width = num;
				membersComboBox.Width = num;
				membersComboBox.Left = objectsComboBox.Left + num + 6;
				navigationBarPanel.ResumeLayout();
			}
		}

		/// <summary>
		/// With HideNavigationBarIfEmpty set, a list of fewer than two objects hides the bar.
		/// Example: one object gives Count 1 &lt; 2, so the bar is hidden. Any pending
		/// synchronization tick is cancelled.
		/// </summary>
		private void UpdateNavigationBarVisibility()
		{
			bool flag = ShowNavigationBar;
			if (HideNavigationBarIfEmpty && flag && objectsComboBox.Properties.Items.Count < 2)
			{
				flag = false;
			}
			navigationBarPanel.Visible = flag;
			synchronizeTimer.Stop();
			LayoutNavigationBar();
		}

		/// <summary>
		/// Layout is suspended while the controls are configured, then resumed before the provider
		/// is created. This order lets the provider's image list and the first object list reach
		/// fully initialized combos.
		/// </summary>
		private void InitializeNavigationBar()
		{
			navigationBarPanel = new System.Windows.Forms.Panel();
			membersComboBox = new DevExpress.XtraEditors.ImageComboBoxEdit();
			objectsComboBox = new DevExpress.XtraEditors.ImageComboBoxEdit();
			synchronizeTimer = new System.Windows.Forms.Timer();
			navigationBarPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)membersComboBox.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)objectsComboBox.Properties).BeginInit();
			base.SuspendLayout();
			navigationBarPanel.Controls.Add(membersComboBox);
			navigationBarPanel.Controls.Add(objectsComboBox);
			navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
			navigationBarPanel.Location = new System.Drawing.Point(0, 0);
			navigationBarPanel.Name = "pnlCombo";
			navigationBarPanel.Size = new System.Drawing.Size(904, 26);
			navigationBarPanel.TabIndex = 3;
			membersComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			membersComboBox.EditValue = "";
			membersComboBox.Location = new System.Drawing.Point(464, 2);
			membersComboBox.Name = "cbMembers";
			membersComboBox.ToolTip = "Subobjects";
			membersComboBox.Properties.AutoComplete = true;
			membersComboBox.Properties.BorderStyle = (DevExpress.XtraEditors.Controls.BorderStyles)7;
			membersComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)(-5))
			});
			membersComboBox.Size = new System.Drawing.Size(440, 22);
			membersComboBox.TabIndex = 2;
			membersComboBox.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(OnComboBoxCloseUp);
			membersComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnComboBoxKeyDown);
			objectsComboBox.EditValue = "";
			objectsComboBox.Location = new System.Drawing.Point(0, 2);
			objectsComboBox.Name = "cbObjects";
			objectsComboBox.ToolTip = "Objects";
			objectsComboBox.Properties.AutoComplete = true;
			objectsComboBox.Properties.BorderStyle = (DevExpress.XtraEditors.Controls.BorderStyles)7;
			objectsComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)(-5))
			});
			objectsComboBox.Size = new System.Drawing.Size(456, 22);
			objectsComboBox.TabIndex = 1;
			objectsComboBox.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(OnComboBoxCloseUp);
			objectsComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnComboBoxKeyDown);
			// Delay in milliseconds that a caret must rest before the bar synchronizes.
			synchronizeTimer.Interval = 300;
			synchronizeTimer.Tick += new System.EventHandler(OnSynchronizeTimerTick);
			base.Controls.Add(navigationBarPanel);
			navigationBarPanel.ResumeLayout(performLayout: false);
			((System.ComponentModel.ISupportInitialize)membersComboBox.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)objectsComboBox.Properties).EndInit();
			ResumeLayout(performLayout: false);
			CreateNavigationBarProvider();
			if (navigationBarProvider != null)
			{
				navigationBarProvider.SynchRequired += new System.EventHandler(OnSynchronizationRequired);
				objectsComboBox.Properties.SmallImages = navigationBarProvider.ImageList.Images;
				membersComboBox.Properties.SmallImages = navigationBarProvider.ImageList.Images;
			}
			// Runs the size handler with null arguments, which ends in LayoutNavigationBar and
			// sets the combo widths for the current control width.
			OnSizeChanged(null);
			tklh.Add(membersComboBox);
			tklh.Add(objectsComboBox);
			// The combos sit at y = 2, so adding 4 leaves 2 pixels above and below. Example: a
			// combo height of 22 gives a panel height of 26.
			navigationBarPanel.Height = objectsComboBox.Height + 4;
			if (navigationBarProvider != null)
			{
				// Level 0 is the objects list. FillComboBox also applies HideNavigationBarIfEmpty
				// to this first list.
				FillComboBox(objectsComboBox, navigationBarProvider.GetItems(0));
			}
		}

		private void LocalizeNavigationBar()
		{
			membersComboBox.ToolTip = TextEditorRes.CodeEditor_cbMembers_ToolTip;
			objectsComboBox.ToolTip = TextEditorRes.CodeEditor_cbObjects_ToolTip;
		}

		/// <summary>
		/// Replaces the combo's items. Level 0 is used for the objects combo and 1 for the members
		/// combo. Each item stores its ICodeNavigationBarItem in Value so the close-up and key
		/// handlers can recover it. A null list leaves the combo empty. Without a provider the
		/// method returns before clearing anything.
		/// </summary>
		private void FillComboBox(ImageComboBoxEdit cb, IList<ICodeNavigationBarItem> items)
		{
			if (navigationBarProvider == null)
			{
				return;
			}
			ImageComboBoxItemCollection items2 = cb.Properties.Items;
			((System.Collections.CollectionBase)items2).Clear();
			if (items != null)
			{
				foreach (ICodeNavigationBarItem item in items)
				{
					ImageComboBoxItem value = new ImageComboBoxItem(navigationBarProvider.FormatItemText(object.ReferenceEquals(cb, objectsComboBox) ? 0 : 1, item), item.ImageIndex)
					{
						Value = item
					};
					items2.Add(value);
				}
			}
			UpdateNavigationBarVisibility();
		}

		/// <summary>
		/// The members list is refilled for the newly selected object before its selected index is
		/// applied, so the index refers to the current list.
		/// </summary>
		private void SynchronizeNavigationBar()
		{
			if (navigationBarProvider != null)
			{
				navigateOnSelect = false;
				navigationBarProvider.Synchronize(CaretPosition);
				objectsComboBox.SelectedIndex = navigationBarProvider.GetSelectedIndex(0);
				FillComboBox(membersComboBox, navigationBarProvider.GetItems(1));
				membersComboBox.SelectedIndex = navigationBarProvider.GetSelectedIndex(1);
				navigateOnSelect = true;
			}
		}

		/// <summary>
		/// After Navigate, the provider is synchronized to the new caret position directly, because
		/// the caret-move timer is suppressed. A choice in the objects combo refills the members
		/// combo. Focus returns to the text view when select is true, even if the item is null.
		/// </summary>
		private void NavigateTo(ComboBoxEdit cb, ICodeNavigationBarItem item, bool select)
		{
			if (item != null && navigationBarProvider != null)
			{
				if (navigateOnSelect)
				{
					synchronizeOnCaretMove = false;
					navigationBarProvider.Navigate(item);
					navigationBarProvider.Synchronize(CaretPosition);
					synchronizeOnCaretMove = true;
				}
				if (object.ReferenceEquals(cb, objectsComboBox))
				{
					FillComboBox(membersComboBox, navigationBarProvider.GetItems(1));
				}
			}
			if (select)
			{
				Gklu().Select();
			}
		}

		/// <summary>
		/// Only a close with mode 0 over an ImageComboBoxItem yields an item. Any other close
		/// passes null, which skips navigation but still returns focus to the text.
		/// </summary>
		private void OnComboBoxCloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
		{
			ICodeNavigationBarItem iCodeNavigationBarItem = null;
			if (e.CloseMode == (DevExpress.XtraEditors.PopupCloseMode)0 && e.Value is ImageComboBoxItem)
			{
				iCodeNavigationBarItem = (ICodeNavigationBarItem)((ImageComboBoxItem)e.Value).Value;
			}
			NavigateTo((ComboBoxEdit)sender, iCodeNavigationBarItem, select: true);
		}

		/// <summary>
		/// Keys are ignored while the popup is open. Down opens the popup. Enter or Tab with no
		/// modifiers navigates to the selected item, and a SelectedIndex of -1 passes null. Focus
		/// moves to the text on Enter, or on Tab from the members combo.
		/// </summary>
		private void OnComboBoxKeyDown(object sender, KeyEventArgs e)
		{
			ImageComboBoxEdit imageComboBoxEdit = (ImageComboBoxEdit)sender;
			if (((PopupBaseEdit)imageComboBoxEdit).IsPopupOpen)
			{
				return;
			}
			if (e.KeyCode == System.Windows.Forms.Keys.Down)
			{
				((PopupBaseEdit)imageComboBoxEdit).ShowPopup();
				return;
			}
			if ((e.KeyCode != System.Windows.Forms.Keys.Return && e.KeyCode != System.Windows.Forms.Keys.Tab) || e.Modifiers != 0)
			{
				return;
			}
			ICodeNavigationBarItem iCodeNavigationBarItem = null;
			if (imageComboBoxEdit.SelectedIndex >= 0)
			{
				iCodeNavigationBarItem = (ICodeNavigationBarItem)imageComboBoxEdit.Properties.Items[imageComboBoxEdit.SelectedIndex].Value;
			}
			NavigateTo(imageComboBoxEdit, iCodeNavigationBarItem, e.KeyCode == System.Windows.Forms.Keys.Return || sender == membersComboBox);
		}

		/// <summary>
		/// Stopping the timer after the tick makes each restart fire only once.
		/// </summary>
		private void OnSynchronizeTimerTick(object obj, System.EventArgs e)
		{
			SynchronizeNavigationBar();
			synchronizeTimer.Stop();
		}

		/// <summary>
		/// The object list is fetched before the SendMessage calls. The calls with 0 and with 1
		/// bracket the refill, and the finally block makes sure the second pair and the repaint run
		/// even if filling throws.
		/// </summary>
		private void OnSynchronizationRequired(object sender, System.EventArgs e)
		{
			IList<ICodeNavigationBarItem> items = navigationBarProvider.GetItems(0);
			UnsafeNativeMethods.SendMessage(tklp.Handle, 11, 0, 0);
			UnsafeNativeMethods.SendMessage(base.Handle, 11, 0, 0);
			try
			{
				FillComboBox(objectsComboBox, items);
				SynchronizeNavigationBar();
			}
			finally
			{
				UnsafeNativeMethods.SendMessage(tklp.Handle, 11, 1, 0);
				UnsafeNativeMethods.SendMessage(base.Handle, 11, 1, 0);
				Invalidate(invalidateChildren: true);
			}
		}

		/// <summary>
		/// Assigning the same source does nothing. The old source's TextBuffer is set to null, and
		/// the new one gets a CodeEditorBuffer over this control. The navigation bar provider is
		/// not touched here and keeps the source it was initialized with.
		/// </summary>
		public ICodeSource Source
		{
			get
			{
				return codeSource;
			}
			set
			{
				if (codeSource != value)
				{
					if (codeSource != null)
					{
						codeSource.TextBuffer = null;
					}
					codeSource = value;
					if (codeSource != null)
					{
						codeSource.TextBuffer = new CodeEditorBuffer(this);
						tklp.SkYt(codeSource);
						if (akli != null)
						{
							IHelpContextProvider helpContextProvider = codeSource as IHelpContextProvider;
							if (helpContextProvider != null && helpContextProvider.HelpContext != null)
							{
								akli.SubContexts.Add(helpContextProvider.HelpContext);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Both explicit interface events forward to the Control KeyUp and KeyDown events.
		/// </summary>
		event KeyEventHandler ITextEditor.KeyUp
		{
			add
			{
				base.KeyUp += value;
			}
			remove
			{
				base.KeyUp -= value;
			}
		}

		event KeyEventHandler ITextEditor.KeyDown
		{
			add
			{
				base.KeyDown += value;
			}
			remove
			{
				base.KeyDown -= value;
			}
		}

		public void CommentCode()
		{
			CommentSelection(comment: true);
		}

		/// <summary>
		/// A null snippet calls CodeSnippets() on the view instead of inserting. Otherwise the
		/// snippet is inserted with tklp.Position as both start and end. A non-ICodeSnippet object
		/// arrives as null through the as cast.
		/// </summary>
		public void InsertCodeSnippet(object snippet)
		{
			if (snippet == null)
			{
				Gklu().CodeSnippets();
			}
			else
			{
				Gklu().InsertCodeSnippet(snippet as ICodeSnippet, tklp.Position, tklp.Position, false);
			}
		}

		/// <summary>
		/// Edits without outlining, or with outlining disallowed, are skipped. With isToggleAll,
		/// only the block at the caret's line (Position.Y) flips: it expands if collapsed and
		/// collapses otherwise. Without it, ICollapsable.ToggleOutlining is called.
		/// </summary>
		public void ToggleOutlining(bool isToggleAll)
		{
			foreach (ISyntaxEdit edit in tklp.Source.Edits)
			{
				if (edit.Outlining != null && edit.Outlining.AllowOutlining)
				{
					if (isToggleAll)
					{
						if (edit.Outlining.IsCollapsed(((INavigate)edit).Position.Y))
						{
							edit.Outlining.Expand(((INavigate)edit).Position.Y);
						}
						else
						{
							edit.Outlining.Collapse(((INavigate)edit).Position.Y);
						}
						continue;
					}
					((ICollapsable)edit.Outlining).ToggleOutlining();
				}
			}
		}

		public void UncommentCode()
		{
			CommentSelection(comment: false);
		}

		/// <summary>
		/// Clears the flag only when a source is bound and dirty, then closes the compound action.
		/// </summary>
		public override void FinishCompoundAction()
		{
			if (codeSource != null && codeSource.IsDirty)
			{
				((QWhale.Editor.TextSource.ITextNotify)tklp.Source).State &= ~TextChangedState;
			}
			base.FinishCompoundAction();
		}

		public override string CurrentWord
		{
			get
			{
				// With no Source assigned, the word is empty.
				if (codeSource == null)
				{
					return string.Empty;
				}
				// The word is looked up by the source at the current caret position.
				return codeSource.GetWord(CaretPosition);
			}
		}

		/// <summary>
		/// command.Enabled follows the bar's visibility, while status is set to Enabled in every
		/// case.
		/// </summary>
		private void QueryMoveToNavigationBarStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			command.Enabled = IsNavigationBarVisible();
			status = CommandStatus.Enabled;
		}

		private void ExecuteMoveToNavigationBar(ICommand command, ref CommandStatus status, object parameter)
		{
			objectsComboBox.Focus();
		}

		/// <summary>
		/// Runs only from InitializeNavigationBar. It needs Source to be set and
		/// ICodeNavigationBarProvider to be registered in the container. The resolved provider is
		/// initialized with the current Source.
		/// </summary>
		private void CreateNavigationBarProvider()
		{
			if (Source != null && navigationBarProvider == null && ((IIocContainerBuilder)ServiceManager.Container).IsRegistered<ICodeNavigationBarProvider>())
			{
				navigationBarProvider = ServiceManager.Container.Resolve<ICodeNavigationBarProvider>(new object[0]);
				if (navigationBarProvider != null)
				{
					navigationBarProvider.Initialize(Source);
				}
			}
		}

		/// <summary>
		/// Both operations run as one named compound action. The finally block makes sure
		/// FinishCompoundAction runs even if the selection call throws. An empty selection first
		/// gets jkip() on the view.
		/// </summary>
		private void CommentSelection(bool comment)
		{
			CustomSyntaxEdit iTextView = Gklu();
			string name = (comment ? TextEditorSR.CommentBlockAction : TextEditorSR.UncommentBlockAction);
			StartCompoundAction(name);
			try
			{
				if (iTextView.Selection.IsEmpty)
				{
					iTextView.jkip();
				}
				if (comment)
				{
					iTextView.Selection.CommentSelection();
				}
				else
				{
					iTextView.Selection.UncommentSelection();
				}
				iTextView.ikir();
			}
			finally
			{
				FinishCompoundAction();
			}
		}
	}
}
