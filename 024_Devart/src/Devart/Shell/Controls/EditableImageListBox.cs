/*
 * Implements a list box whose items can be renamed in place with a borderless text box, started
 * either by F2 or by a second, slow click on an item that was already the only selected one. A
 * mouse-down on an item records it in the timer's Tag. The matching mouse-up starts a timer that
 * waits one double-click interval, and a double-click in that window cancels it. When the timer
 * fires, the edit begins. The edit ends when the text box loses focus, which Return, Escape,
 * scrolling, the mouse wheel and double-click all cause by focusing the list. EndEditItem
 * subscribers receive the text and whether it was accepted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Carries the outcome of an in-place edit: Canceled is true when the editor was not accepted,
  /// and Index is the list's SelectedIndex at the moment the edit ended.
  /// </summary>
  public class EndEditItemEventArgs : EventArgs
  {
    private bool canceled;
    private string newText;
    private int index;

    public EndEditItemEventArgs(bool canceled, string newText, int index)
    {
      this.canceled = canceled;
      this.newText = newText;
      this.index = index;
    }

    public bool Canceled
    {
      get { return canceled; }
    }

    public string NewText
    {
      get { return newText; }
    }

    public int Index
    {
      get { return index; }
    }
  }

  public class InplaceEdit : TextBox
  {
    /// <summary>
    /// Set to true each time the editor receives focus and cleared only by Escape or Cancel, so
    /// Return and a plain loss of focus both count as accepted.
    /// </summary>
    bool accepted;

    public bool Accepted
    {
      get { return accepted; }
    }

    /// <summary>
    /// Clears the accepted flag before moving focus to the parent, so the Leave that follows ends
    /// the edit as canceled.
    /// </summary>
    public void Cancel()
    {
      accepted = false;
      Hide();
      if (Parent != null)
        Parent.Focus();
    }

    protected override void OnEnter(EventArgs e)
    {
      accepted = true;
      base.OnEnter(e);
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Return and Escape are consumed here so they never reach the form. Both close the editor by
      // focusing the parent, and the resulting Leave is what actually ends the edit.
      if ((keyData == Keys.Return) || (keyData == Keys.Escape))
      {
        if (keyData == Keys.Escape)
          accepted = false;
        Hide();
        if (Parent != null)
          Parent.Focus();
        return true;
      }
      else
        return base.ProcessDialogKey(keyData);
    }

    protected override void OnLeave(EventArgs e)
    {
      // Hiding on leave is what switches IsEditing back to false.
      Visible = false; 
      base.OnLeave(e);
    }

  }

  public class EditableImageListBox : ImageListBox
  {
    class BoxViewInfo : ImageListBoxViewInfo
    {
      public BoxViewInfo(BaseImageListBoxControl owner)
        : base(owner)
      {
      }

      private bool IsEditing
      {
        get { return ((EditableImageListBox)OwnerControl).IsEditing; }
      }

      protected override BaseListBoxItemPainter CreateItemPainter()
      {
        return new BoxPainter();
      }

      class BoxPainter : ListBoxItemPainter
      {
        protected override void DrawItemBar(ListBoxItemObjectInfoArgs e)
        {
          // While editing, the focused item gets only a thin border around its text area in place
          // of its normal bar, and the text box sits on top of it.
          if (((BoxViewInfo)e.ViewInfo).IsEditing && ((e.ItemState & DrawItemState.Focus) != 0))
            e.Cache.Graphics.DrawRectangle(SystemPens.ActiveBorder, e.TextRect);
          else
            base.DrawItemBar(e);
        }
      }
    }

    /// <summary>
    /// Delays the start of an edit by one double-click interval; its Tag holds the item the pending
    /// edit is for, or null when nothing is scheduled.
    /// </summary>
    private Timer timer;
    private InplaceEdit edit;
    private CancelEventHandler beginEditItem;
    private EventHandler<EndEditItemEventArgs> endEditItem;

    public EditableImageListBox()
    {
      // init timer
      timer = new Timer();
      timer.Interval = SystemInformation.DoubleClickTime;
      timer.Tick += TimerTick;

      // create inplace editor and initialize it
      edit = new InplaceEdit();
      edit.BorderStyle = BorderStyle.None;
      edit.Visible = false;
      edit.Leave += EditLeave;
      Controls.Add(edit);

      // Hide inplace editor when scrolling occurred
      ScrollInfo.HScroll_Scroll += ScrollEvent;
      ScrollInfo.VScroll_Scroll += ScrollEvent;
    }

    public bool IsEditing
    {
      // The editing state is simply whether the in-place editor is visible.
      get { return edit.Visible;  }
    }

    public event CancelEventHandler BeginEditItem
    {
      add { beginEditItem = (CancelEventHandler)Delegate.Combine(beginEditItem, value); }
      remove { beginEditItem = (CancelEventHandler)Delegate.Remove(beginEditItem, value); }
    }

    public event EventHandler<EndEditItemEventArgs> EndEditItem
    {
      add { endEditItem = (EventHandler<EndEditItemEventArgs>)Delegate.Combine(endEditItem, value); }
      remove { endEditItem = (EventHandler<EndEditItemEventArgs>)Delegate.Remove(endEditItem, value); }
    }

    private bool ConfirmScheduleEdit(MouseEventArgs e)
    {
      // determines whether scheduling edit of item under cursor should be confirmed

      int index = IndexFromPoint(e.Location);
      // Scheduling is dropped if any of these holds: the button is not the left one, a timer is
      // already running, no item is under the cursor, the item was not already selected, it
      // differs from the item already scheduled, or several items are selected. Otherwise the item
      // is remembered in Tag.
      if ((e.Button != MouseButtons.Left) || timer.Enabled || (index < 0) || !SelectedIndices.Contains(index) ||
        ((timer.Tag != null) && (timer.Tag != Items[index])) || (SelectedIndices.Count > 1))
      {
        timer.Stop();
        timer.Tag = null;
        return false;
      }
      else
      {
        timer.Tag = Items[index];
        return true;
      }
    }

    private void BeginEdit()
    {
      // Handlers of BeginEditItem can set Cancel to stop the edit before the editor appears.
      CancelEventArgs args = new CancelEventArgs(false);

      if (beginEditItem != null)
        beginEditItem(this, args);

      if (args.Cancel)
        return;

      // transfer item rect to inplace editor and edited item's value

      edit.Visible = true;
      Rectangle rect = ViewInfo.GetItemByIndex(SelectedIndex).TextRect;
      rect.Intersect(ClientRectangle);
      // Insets the editor inside the item's visible text area, e.g. a rectangle (0,20,100,18)
      // becomes (2,21,97,16).
      ++rect.Y;
      rect.Height -= 2;
      rect.X += 2;
      rect.Width -= 3;
      edit.Bounds = rect;
      edit.Text = SelectedItem.ToString();
      edit.Focus();
      edit.SelectAll();
      Invalidate();
    }

    private void EndEdit()
    {
      // With no EndEditItem subscriber the typed text is simply dropped.
      if (endEditItem == null)
        return;

      EndEditItemEventArgs args = new EndEditItemEventArgs(!edit.Accepted, edit.Text, SelectedIndex);

      endEditItem(this, args);

      if (!args.Canceled)
        Refresh();
    }

    protected override void WndProc(ref Message m)
    {
      // control LMB pressing to preserve multiple item selection 

      if (m.Msg == 0x0201)   
      {
        // Handles the left-button-down message before base processing, so the selection checked is
        // the one from before this click. The return value is ignored; only timer.Tag records the
        // result.
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 0, m.LParam.ToInt32() & 0xffff,
          (m.LParam.ToInt32() & ~0xffff) >> 16, 0);
        ConfirmScheduleEdit(e);
      }


      base.WndProc(ref m);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      if (IsEditing)
        return;

      // start editing item when F2 key is pressed

      if ((e.KeyCode == Keys.F2) && (SelectedIndex >= 0))
        BeginEdit();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
                
      // The interval is read again on every mouse-up so a changed system double-click time takes
      // effect.
      timer.Interval = SystemInformation.DoubleClickTime;

      // start timer if cursor was hovering over an item

      if ((timer.Tag != null) && ConfirmScheduleEdit(e))
        timer.Start();
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      // cancel edit scheduling on double-click

      if (e.Button == MouseButtons.Left)
      {
        // A double-click within the timer window clears the schedule, so only a second click
        // slower than a double-click starts editing; an open editor is closed as canceled.
        timer.Tag = null;
        timer.Stop();
        if (IsEditing)
          edit.Cancel();
      }
      base.OnMouseDoubleClick(e);
    }

    protected override void OnMouseWheelCore(MouseEventArgs e)
    {
      // Taking focus back to the list makes the editor leave, which ends the edit as accepted
      // before the list scrolls.
      if (IsEditing)
        Focus();
      base.OnMouseWheelCore(e);
    }

    void TimerTick(object sender, EventArgs e)
    {
      timer.Stop();

      // start editing if the single selected item is the one that was clicked

      if ((SelectedItems.Count == 1) && (SelectedItem == timer.Tag))
        BeginEdit();
      
      timer.Tag = null;
    }

    void EditLeave(object sender, EventArgs e)
    {
      // close InplaceEdit

      EndEdit();
      Invalidate();
    }

    void ScrollEvent(object sender, ScrollEventArgs e)
    {
      // Hide InplaceEdit when scrolling occurred

      Focus();
    }

    protected override BaseStyleControlViewInfo CreateViewInfo()
    {
      return new BoxViewInfo(this);
    }
  }
}
