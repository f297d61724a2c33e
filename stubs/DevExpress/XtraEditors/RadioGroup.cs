// Stand-in for DevExpress WinForms (not served): the radio group editor that the Run Script on Multiple Targets
// view shows, written from that caller: its items (a value and a caption each) are WinForms radio buttons, and the
// edit value is the value of the checked one.
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
  public class RadioGroupItem
  {
    public RadioGroupItem(object value, string description)
    {
      Value = value;
      Description = description;
    }

    public object Value { get; set; }

    public string Description { get; set; }
  }

  public class RadioGroupItemCollection : List<RadioGroupItem>
  {
  }
}

namespace DevExpress.XtraEditors.Repository
{
  public class RepositoryItemRadioGroup : RepositoryItem
  {
    public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
  }
}

namespace DevExpress.XtraEditors
{
  public class RadioGroup : BaseEdit
  {
    private readonly FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown };

    public RadioGroup()
    {
      HostControl(panel);
    }

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemRadioGroup();

    public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;

    internal override void UpdateDisplay()
    {
      if (panel.Controls.Count != Properties.Items.Count)
      {
        panel.Controls.Clear();
        foreach (RadioGroupItem item in Properties.Items)
        {
          RadioButton button = new RadioButton { Text = item.Description, Tag = item.Value, AutoSize = true };
          button.CheckedChanged += (s, e) =>
          {
            RadioButton checkedButton = (RadioButton)s;
            if (checkedButton.Checked && !SettingValue)
              SetValueFromControl(checkedButton.Tag);
          };
          panel.Controls.Add(button);
        }
      }
      foreach (RadioButton button in panel.Controls)
        button.Checked = Equals(button.Tag, EditValue);
    }
  }
}
