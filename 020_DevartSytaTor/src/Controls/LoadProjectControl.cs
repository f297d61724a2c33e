using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.SytaTor.Controls
{
  /// <summary>Loads the template file; true when it was loaded.</summary>
  internal delegate bool LoadTemplateHandler(object sender, string fileName);

  /// <summary>A template file that was loaded.</summary>
  internal delegate void SelectTemplateHandler(object sender, string fileName);

  /// <summary>
  /// The Generate Script wizard's template picker: the recently used template files in a drop-down list and a button
  /// that asks the loader for another. A chosen file is handed to LoadTemplate; when that loads it, SelectTemplate follows.
  /// </summary>
  internal class LoadProjectControl : UserControl
  {
    private readonly ComboBox cbTemplates = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
    private readonly Button btBrowse = new Button { Text = "...", Dock = DockStyle.Right, Width = 24 };
    private bool filling;

    public LoadProjectControl()
    {
      Height = cbTemplates.Height;
      Controls.Add(cbTemplates);
      Controls.Add(btBrowse);
      cbTemplates.SelectedIndexChanged += (s, e) => { if (!filling && cbTemplates.SelectedItem is string file) Load(file); };
      // No file: the loader asks for one with its open dialog.
      btBrowse.Click += (s, e) => Load(null);
    }

    public event LoadTemplateHandler LoadTemplate;

    public event SelectTemplateHandler SelectTemplate;

    /// <summary>The template shown.</summary>
    public string TemplateText
    {
      get => cbTemplates.Text;
      set
      {
        filling = true;
        if (!string.IsNullOrEmpty(value) && !cbTemplates.Items.Contains(value))
          cbTemplates.Items.Insert(0, value);
        cbTemplates.SelectedItem = value;
        filling = false;
      }
    }

    public void LoadTemplateList(List<string> files)
    {
      filling = true;
      cbTemplates.Items.Clear();
      foreach (string file in files)
        cbTemplates.Items.Add(file);
      filling = false;
    }

    private void Load(string file)
    {
      if (LoadTemplate != null && LoadTemplate(this, file))
        SelectTemplate?.Invoke(this, file);
    }
  }
}
