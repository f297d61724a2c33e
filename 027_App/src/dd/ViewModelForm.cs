using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;

namespace dd
{
  /// <summary>
  /// Dialog of a licence screen: it is its view model's view, shows the model again on each change,
  /// and lets the model's cancel command keep it open while a step runs.
  /// </summary>
  internal abstract class ViewModelForm : Form
  {
    private readonly ICommand cancelCommand;

    protected ViewModelForm(NotifyingViewModel model, ICommand cancelCommand)
    {
      this.cancelCommand = cancelCommand;
      model.SetView(this);
      model.PropertyChanged += (s, e) => UpdateView();
      StartPosition = FormStartPosition.CenterParent;
    }

    protected abstract void UpdateView();

    /// <summary>
    /// Buttons in a row at the bottom, the first at the right.
    /// </summary>
    protected static FlowLayoutPanel CreateButtonPanel(params Button[] buttons)
    {
      FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
      panel.Controls.AddRange(buttons);
      return panel;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      CancelEventArgs args = new CancelEventArgs(e.Cancel);
      cancelCommand.Execute(args);
      e.Cancel = args.Cancel;
      base.OnFormClosing(e);
    }
  }
}
