using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.Controls
{
  /// <summary>
  /// What a progress panel asks of the presenter that drives it: the task rows it shows, and its cancel, skip and
  /// hide actions.
  /// </summary>
  public interface IProgressControlPresenter
  {
    BindingList<TaskViewModel> DataSource { get; }

    void Cancel();

    void Skip();

    void HideProgressView();
  }

  /// <summary>Base of the feature's presenters.</summary>
  public abstract class PresenterBase
  {
  }

  /// <summary>
  /// The search's progress panel: a title, one row per task (its description, state and step) from the presenter's
  /// list, a Cancel button that asks the presenter to cancel, and an OK button (shown by SetOkVisible) that raises
  /// OkClick.
  /// </summary>
  public class ProgressControl : XtraUserControl
  {
    private readonly Label titleLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 24, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
    private readonly DataGridView grid = new DataGridView
    {
      Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
      AutoGenerateColumns = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect
    };
    private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
    private readonly Button cancelButton = new Button { Text = "Cancel" };
    private readonly Button okButton = new Button { Text = "OK", Visible = false };
    private IProgressControlPresenter presenter;

    public ProgressControl()
    {
      Dock = DockStyle.Fill;
      grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Description", HeaderText = "Database" });
      grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Status", HeaderText = "State" });
      grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ProgressDescription", HeaderText = "Step" });
      buttons.Controls.Add(okButton);
      buttons.Controls.Add(cancelButton);
      Controls.Add(grid);
      Controls.Add(buttons);
      Controls.Add(titleLabel);
      cancelButton.Click += (sender, e) => presenter?.Cancel();
      okButton.Click += (sender, e) => OkClick?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler OkClick;

    public IProgressControlPresenter Presenter
    {
      get { return presenter; }
      set
      {
        presenter = value;
        grid.DataSource = value?.DataSource;
      }
    }

    public string Title
    {
      get { return titleLabel.Text; }
      set { titleLabel.Text = value; }
    }

    public bool CancelEnabled
    {
      get { return cancelButton.Enabled; }
      set { cancelButton.Enabled = value; }
    }

    public bool OkVisible => okButton.Visible;

    /// <summary>Shows OK in place of Cancel, for a run that ended with canceled tasks.</summary>
    public void SetOkVisible()
    {
      cancelButton.Visible = false;
      okButton.Visible = true;
    }

    public void BeginUpdate()
    {
      SuspendLayout();
    }

    /// <summary>Ends an update; the next run starts with Cancel again.</summary>
    public void EndUpdate()
    {
      if (presenter != null && presenter.DataSource.Count > 0)
      {
        cancelButton.Visible = true;
        okButton.Visible = false;
      }
      ResumeLayout();
    }
  }
}
