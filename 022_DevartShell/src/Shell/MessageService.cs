/*
 * Every ShowError, ShowWarning, ShowInformation and AskQuestion overload formats its text where
 * needed and ends in the ten-argument ShowMessage, which either writes to the output or shows a
 * modal MessageForm. The answer is an index into the button texts passed in. With an output,
 * errors and warnings go to their own writers, questions and information go to WriteMessage, and
 * the default button is returned without asking the user.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// The shell's messages: a message box with the caption, icon and buttons asked for, answering the index of
  /// the button pressed. Given an output (the command-line shell, which has no window), the message is written
  /// there instead and the default button is the answer.
  /// </summary>
  public sealed class MessageService : IMessageService
  {
    private readonly IOutput output;

    public MessageService(IOutput output = null)
    {
      this.output = output;
    }

    /// <summary>
    /// Falls back to the running application's product name when no shell service is registered or
    /// the shell gives no name.
    /// </summary>
    public string DefaultCaption => ServiceManager.TryGetService<IShell>()?.ApplicationName ?? Application.ProductName;

    public bool AskQuestion(IWin32Window owner, string question)
    {
      // Yes is button 0 and the default, No is button 1 and the cancel, so the result is true only
      // for Yes; with an output it is always true.
      return ShowMessage(owner, question, DefaultCaption, null, new[] { "&Yes", "&No" }, 0, 1, MessageIcon.Question) == 0;
    }

    public bool AskQuestion(IWin32Window owner, string format, params object[] args) => AskQuestion(owner, Format(format, args));

    public void ShowError(IWin32Window owner, Exception ex) => ShowError(owner, ex.Message);

    public void ShowError(IWin32Window owner, string message) => ShowMessage(owner, message, MessageIcon.Error);

    public void ShowError(IWin32Window owner, string format, params object[] args) => ShowError(owner, Format(format, args));

    public void ShowInformation(IWin32Window owner, string message) => ShowMessage(owner, message, MessageIcon.Information);

    public void ShowInformation(IWin32Window owner, string format, params object[] args) => ShowInformation(owner, Format(format, args));

    public void ShowWarning(IWin32Window owner, string message) => ShowMessage(owner, message, MessageIcon.Warning);

    public void ShowWarning(IWin32Window owner, string format, params object[] args) => ShowWarning(owner, Format(format, args));

    public int ShowMessage(IWin32Window owner, string message, MessageIcon icon) => ShowMessage(owner, message, DefaultCaption, icon);

    public int ShowMessage(IWin32Window owner, string message, string caption, MessageIcon icon)
    {
      // A single OK button is both the default and the cancel, so the answer is 0 however the box
      // is closed.
      return ShowMessage(owner, message, caption, null, new[] { "OK" }, 0, 0, icon);
    }

    public int ShowMessage(IWin32Window owner, string caption, MessageIcon icon, string format, params object[] args)
    {
      return ShowMessage(owner, Format(format, args), caption, icon);
    }

    public int ShowMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon)
    {
      return ShowMessage(owner, message, caption, null, buttonTexts, defaultButton, cancelButton, icon);
    }

    public int ShowMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon)
    {
      bool checkBoxChecked = false;
      return ShowMessage(owner, message, caption, helpKeyword, buttonTexts, defaultButton, cancelButton, icon, null, ref checkBoxChecked);
    }

    public int ShowMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon, string checkBoxText, ref bool checkBoxChecked)
    {
      if (output != null)
      {
        if (icon == MessageIcon.Error)
          output.WriteError(message);
        else if (icon == MessageIcon.Warning)
          output.WriteWarning(message);
        else
          output.WriteMessage(message);
        // checkBoxChecked is left as it was passed in, because no check box was shown.
        return defaultButton;
      }
      using (MessageForm form = new MessageForm(message, caption ?? DefaultCaption, buttonTexts, defaultButton, cancelButton, icon, checkBoxText, checkBoxChecked))
      {
        form.ShowDialog(owner);
        // Read back after the dialog closes, so the caller's ref variable gets the user's choice;
        // it is false when no check-box text was given.
        checkBoxChecked = form.CheckBoxChecked;
        return form.Answer;
      }
    }

    /// <summary>
    /// Formatting follows the current culture, so numbers and dates in the args appear as the
    /// user's locale writes them.
    /// </summary>
    private static string Format(string format, object[] args) => string.Format(CultureInfo.CurrentCulture, format, args);

    /// <summary>
    /// The message box: icon, text, an optional check box and a row of buttons.
    /// </summary>
    private sealed class MessageForm : Form
    {
      private readonly CheckBox checkBox;

      public MessageForm(string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon, string checkBoxText, bool checkBoxChecked)
      {
        Text = caption;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MinimizeBox = MaximizeBox = ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        // Starting with the cancel index makes closing by the title bar, without clicking a
        // button, answer as cancel.
        Answer = cancelButton;

        TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
        Icon image = GetIcon(icon);
        if (image != null)
          layout.Controls.Add(new PictureBox { Image = image.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
        // The message wraps at 480 pixels wide; the zero height leaves its height unlimited.
        layout.Controls.Add(new Label { Text = message, AutoSize = true, MaximumSize = new Size(480, 0) }, 1, 0);
        if (checkBoxText != null)
        {
          checkBox = new CheckBox { Text = checkBoxText, Checked = checkBoxChecked, AutoSize = true };
          layout.Controls.Add(checkBox, 1, 1);
        }
        FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
        // Buttons are added last to first into a right-to-left flow, so they appear in index order
        // from left to right; for Yes and No, No is added first and sits at the right.
        for (int i = buttonTexts.Length - 1; i >= 0; i--)
        {
          // All iterations share the loop variable, so this copy gives each click handler its own
          // index.
          int index = i;
          Button button = new Button { Text = buttonTexts[i], AutoSize = true };
          button.Click += (sender, e) =>
          {
            Answer = index;
            // Setting DialogResult ends the modal ShowDialog.
            DialogResult = DialogResult.OK;
          };
          buttons.Controls.Add(button);
          // Enter presses the default button and Esc the cancel button; an index outside the
          // button texts sets neither.
          if (i == defaultButton)
            AcceptButton = button;
          if (i == cancelButton)
            CancelButton = button;
        }
        // The buttons take the third row across both columns, below the icon and message in row 0
        // and the check box in row 1.
        layout.Controls.Add(buttons, 0, 2);
        layout.SetColumnSpan(buttons, 2);
        Controls.Add(layout);
      }

      public int Answer { get; private set; }

      public bool CheckBoxChecked => checkBox?.Checked ?? false;

      private static Icon GetIcon(MessageIcon icon)
      {
        switch (icon)
        {
          case MessageIcon.Error: return SystemIcons.Error;
          case MessageIcon.Warning: return SystemIcons.Warning;
          case MessageIcon.Question: return SystemIcons.Question;
          case MessageIcon.Information: return SystemIcons.Information;
          // Any other icon value shows no picture and leaves the first column empty.
          default: return null;
        }
      }
    }
  }
}
