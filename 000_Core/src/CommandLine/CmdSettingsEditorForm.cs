/*
 * Shows the command-line settings editor for one command and writes out its result. The form
 * builds a tree of check boxes from a CmdEditorBuilder's attributes and stores each node's check
 * and value in the builder's model. After each change it greys the attributes whose dependency
 * checks fail and asks the model for the command text again. The value panel offers a text box, a
 * list or a dialog button, chosen by the type of the selected attribute's value view model, and
 * the converters below read and write that value in the model's parameters. The shared updating
 * flag stops the form's own writes to its controls from being taken as user edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;

namespace Devart.SytaTor
{
  /// <summary>
  /// The command-line settings editor that a wizard's "Save Command Line" opens: the command's attributes with their
  /// check boxes and values, and the command line they make, which can be copied or saved as a batch file or an
  /// argument file (/argfile).
  /// </summary>
  public class CmdSettingsEditorForm : Form
  {
    /// <summary>
    /// Check boxes switch each attribute in or out of the command; with HideSelection off, the
    /// selected attribute stays marked while the value panel has focus.
    /// </summary>
    private readonly TreeView attributesTree = new TreeView { CheckBoxes = true, HideSelection = false, Dock = DockStyle.Fill };
    private readonly Label descriptionLabel = new Label { Dock = DockStyle.Top, Height = 40 };
    private readonly TextBox valueText = new TextBox { Dock = DockStyle.Top };
    private readonly ComboBox valueCombo = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly Button valueButton = new Button { Dock = DockStyle.Top, Text = "...", Height = 24 };
    /// <summary>
    /// Read-only, because the command text is only ever rewritten from the model's GetCmdText.
    /// </summary>
    private readonly TextBox commandText = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = System.Windows.Forms.ScrollBars.Vertical };
    private readonly IIocContainer container;
    private CmdEditorBuilder builder;
    /// <summary>
    /// True while the form itself sets checks, text or the list's selection, so the change events
    /// raised by those writes are ignored instead of being written back into the model.
    /// </summary>
    private bool updating;

    public CmdSettingsEditorForm(IIocContainer container, int imageIndex, string caption)
    {
      this.container = container;
      ImageIndex = imageIndex;
      Text = caption;
      Size = new Size(640, 480);
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = false;
      ShowInTaskbar = false;

      Panel valuePanel = new Panel { Dock = DockStyle.Right, Width = 280, Padding = new Padding(6) };
      // Docked controls are laid out from the last one added, so the description label ends up on
      // top, followed by the text box, the list and the dialog button.
      valuePanel.Controls.AddRange(new Control[] { valueButton, valueCombo, valueText, descriptionLabel });
      Panel top = new Panel { Dock = DockStyle.Fill };
      top.Controls.Add(attributesTree);
      // Added last, the value panel docks on the right first, and the tree fills what is left.
      top.Controls.Add(valuePanel);

      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
      Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
      Button saveButton = new Button { Text = "Save..." };
      Button copyButton = new Button { Text = "Copy" };
      buttons.Controls.AddRange(new Control[] { closeButton, saveButton, copyButton });
      CancelButton = closeButton;

      Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 110 };
      bottom.Controls.Add(commandText);

      Controls.Add(top);
      Controls.Add(bottom);
      // The button row, added last, takes the very bottom edge; the command text panel sits above
      // it, and the top panel fills the rest.
      Controls.Add(buttons);

      attributesTree.AfterCheck += OnAttributeChecked;
      attributesTree.AfterSelect += (sender, e) => ShowValue();
      valueText.TextChanged += OnValueTextChanged;
      valueCombo.SelectedIndexChanged += OnValueComboChanged;
      valueButton.Click += OnValueButtonClick;
      copyButton.Click += (sender, e) => Clipboard.SetText(CommandText ?? string.Empty);
      saveButton.Click += (sender, e) => SaveCommandLine();
    }

    /// <summary>The number of the command's image.</summary>
    public int ImageIndex { get; private set; }

    public string HelpKeyword { get; private set; }

    /// <summary>The command line that the checked attributes make.</summary>
    public string CommandText
    {
      get { return commandText.Text; }
    }

    public void Initialize(CmdEditorBuilder builder)
    {
      this.builder = builder;
      // Node checks are set from the model while the tree is built; the flag keeps any AfterCheck
      // raised meanwhile from reaching the model.
      updating = true;
      attributesTree.Nodes.Clear();
      foreach (CmdAttributeViewModel attribute in builder.BuildAttributes())
        attributesTree.Nodes.Add(CreateNode(attribute));
      updating = false;
      // Once the whole tree exists, greys the unavailable attributes and writes the first command
      // line.
      UpdateState();
    }

    public void SetHelpKeyword(string helpKeyword)
    {
      HelpKeyword = helpKeyword;
    }

    private TreeNode CreateNode(CmdAttributeViewModel attribute)
    {
      // The Tag holds the attribute's view model, and every handler casts it back, so every node
      // must be made here.
      TreeNode node = new TreeNode(attribute.Name) { Tag = attribute, Checked = attribute.IsEnabled };
      // Attributes that the command takes as its input or output are shown in bold.
      if (attribute.InputState)
        node.NodeFont = new Font(attributesTree.Font, FontStyle.Bold);
      foreach (CmdAttributeViewModel child in attribute.Children)
        node.Nodes.Add(CreateNode(child));
      if (attribute.IsExpanded)
        node.Expand();
      return node;
    }

    /// <summary>
    /// Walks the tree depth first, each node before its children, to any depth.
    /// </summary>
    private IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
    {
      foreach (TreeNode node in nodes)
      {
        yield return node;
        foreach (TreeNode child in AllNodes(node.Nodes))
          yield return child;
      }
    }

    private void OnAttributeChecked(object sender, TreeViewEventArgs e)
    {
      if (updating)
        return;
      CmdAttributeViewModel attribute = (CmdAttributeViewModel)e.Node.Tag;
      if (!attribute.IsCheckable || !attribute.IsAvailable)
      {
        // An attribute that can't be unchecked or is not usable now keeps its state.
        updating = true;
        e.Node.Checked = attribute.IsEnabled;
        updating = false;
        return;
      }
      // GetCmdText reads the model's enabled map, so a check takes effect only through this write
      // and the UpdateState that follows.
      attribute.IsEnabled = e.Node.Checked;
      UpdateState();
    }

    /// <summary>Greys the attributes that can't be used now and writes the command line again.</summary>
    private void UpdateState()
    {
      // Availability is checked again for every node, because a check or a value can change what
      // other attributes' dependency checkers see in the parameters.
      foreach (TreeNode node in AllNodes(attributesTree.Nodes))
        node.ForeColor = ((CmdAttributeViewModel)node.Tag).IsAvailable ? SystemColors.WindowText : SystemColors.GrayText;
      commandText.Text = builder.Model.GetCmdText();
      ShowValue();
    }

    private CmdAttributeValueViewModel SelectedValue
    {
      get
      {
        TreeNode node = attributesTree.SelectedNode;
        return node == null ? null : ((CmdAttributeViewModel)node.Tag).Value;
      }
    }

    private void ShowValue()
    {
      // Filling the controls below raises TextChanged and SelectedIndexChanged; the flag stops
      // those events from writing the shown value back.
      updating = true;
      TreeNode node = attributesTree.SelectedNode;
      CmdAttributeValueViewModel value = SelectedValue;
      descriptionLabel.Text = node == null ? string.Empty : ((CmdAttributeViewModel)node.Tag).Description;
      CmdAttributeEnumerableValueViewModel enumerable = value as CmdAttributeEnumerableValueViewModel;
      valueCombo.Visible = enumerable != null;
      // A dialog value shows its text box as well as the button; a list value shows only the list.
      valueText.Visible = value != null && enumerable == null;
      valueButton.Visible = value is CmdAttributeDialogValueViewModel;
      if (enumerable != null)
      {
        valueCombo.Items.Clear();
        object current = enumerable.Value;
        foreach (SourceItem item in enumerable.Source)
        {
          valueCombo.Items.Add(item);
          // Selects the item whose Key equals the current value; Items.Clear has reset the
          // selection, so if nothing matches the list stays unselected.
          if (Equals(item.Key, current))
            valueCombo.SelectedItem = item;
        }
      }
      else if (value != null)
        valueText.Text = value.DisplayText;
      updating = false;
    }

    private void OnValueTextChanged(object sender, EventArgs e)
    {
      CmdAttributeValueViewModel value = SelectedValue;
      // && binds tighter than ||, so the last test is a single case: a dialog value that now holds
      // a connection. Its box shows the connection string, and writing that text back through the
      // connection converter, which keeps only an IDataConnectionSupport, would set the connection
      // to null.
      if (updating || value == null || value is CmdAttributeDialogValueViewModel && value.Value is IDataConnectionSupport)
        return;
      value.Value = valueText.Text;
      // Only the command text is rewritten, not UpdateState, because ShowValue would reset the
      // text box while the user is typing in it.
      commandText.Text = builder.Model.GetCmdText();
    }

    private void OnValueComboChanged(object sender, EventArgs e)
    {
      SourceItem item = valueCombo.SelectedItem as SourceItem;
      if (updating || item == null || SelectedValue == null)
        return;
      // The item's Key, not its shown text, goes into the parameters; UpdateState follows because
      // other attributes' availability may depend on this value.
      SelectedValue.Value = item.Key;
      UpdateState();
    }

    private void OnValueButtonClick(object sender, EventArgs e)
    {
      CmdAttributeDialogValueViewModel value = SelectedValue as CmdAttributeDialogValueViewModel;
      // A cancelled dialog leaves the value and the form as they were.
      if (value != null && value.ShowDialog())
        UpdateState();
    }

    /// <summary>
    /// Saves the command line: a .bat file runs the program with it; any other file holds the options alone, for
    /// /argfile.
    /// </summary>
    private void SaveCommandLine()
    {
      object fileName;
      // The default name is the generator type plus ".bat", for example "DataExport.bat". The
      // filters are joined into "Batch files (*.bat)|*.bat|Argument files (*.txt)|*.txt".
      if (!CmdSettingsEditorUtils.GetSaveFileDialogValue(out fileName, builder.Model.GetGeneratorType() + ".bat",
        "Batch files (*.bat)|*.bat", "Argument files (*.txt)|*.txt"))
        return;
      // An existing file of that name is overwritten.
      File.WriteAllText((string)fileName, GetFileText((string)fileName));
    }

    /// <summary>The text of a saved file: a batch file starts with the program's path.</summary>
    public string GetFileText(string fileName)
    {
      // The extension test ignores case. For a command text of "/execute /inputfile:a.sql", a .bat
      // file holds the quoted executable path, a space, that text and a line break; a .txt file
      // holds "/execute /inputfile:a.sql" alone.
      if (string.Equals(Path.GetExtension(fileName), ".bat", StringComparison.OrdinalIgnoreCase))
        return "\"" + Application.ExecutablePath + "\" " + CommandText + Environment.NewLine;
      return CommandText;
    }
  }

}

namespace Devart.SytaTor.UI.CommadLineSettingsEditor
{
  /// <summary>The file and folder dialogs of the editor's value converters.</summary>
  public static class CmdSettingsEditorUtils
  {
    public static bool GetOpenFileDialogValue(out object value, string fileName, params object[] filters)
    {
      using (OpenFileDialog dialog = new OpenFileDialog())
        return GetFileDialogValue(dialog, out value, fileName, filters);
    }

    public static bool GetSaveFileDialogValue(out object value, string fileName, params object[] filters)
    {
      using (SaveFileDialog dialog = new SaveFileDialog())
        return GetFileDialogValue(dialog, out value, fileName, filters);
    }

    public static bool GetFolderBrowserDialogValue(out object value, string folder)
    {
      value = null;
      // A null folder is passed as an empty path.
      using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = folder ?? string.Empty })
      {
        if (dialog.ShowDialog() != DialogResult.OK)
          return false;
        value = dialog.SelectedPath;
        return true;
      }
    }

    private static bool GetFileDialogValue(FileDialog dialog, out object value, string fileName, object[] filters)
    {
      value = null;
      // Filters arrive as description and pattern pairs; joining them with "|" makes the Filter
      // string the dialog expects.
      dialog.Filter = string.Join("|", filters);
      if (!string.IsNullOrEmpty(fileName))
      {
        // The name and folder are split so the folder becomes the start directory; a bare name
        // such as "DataExport.bat" has no folder and leaves the start directory unchanged.
        dialog.FileName = Path.GetFileName(fileName);
        string folder = Path.GetDirectoryName(fileName);
        if (!string.IsNullOrEmpty(folder))
          dialog.InitialDirectory = folder;
      }
      if (dialog.ShowDialog() != DialogResult.OK)
        return false;
      // On cancel the value stays null, so callers must check the returned flag first.
      value = dialog.FileName;
      return true;
    }
  }

  /// <summary>
  /// The /connection attribute: its dialog takes a connection string and makes the connection through the
  /// provider's container, as the command-line providers do.
  /// </summary>
  public class ConnectionAttributeDialogValueConverter : IAttributeDialogValueConverter
  {
    public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
    {
      newValue = null;
      // The model's parameters must be ConnectableCommandLineParameters; any other kind makes this
      // cast throw.
      ConnectableCommandLineParameters parameters = (ConnectableCommandLineParameters)model.Parameters;
      using (Form form = new Form { Text = ConsoleSR.CommandLineOptionConnection, Size = new Size(480, 110), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
      {
        // The box starts with the current connection string, or empty when no connection is set.
        TextBox text = new TextBox { Dock = DockStyle.Top, Text = parameters.Connection == null ? string.Empty : parameters.Connection.ConnectionString };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        form.Controls.Add(text);
        form.Controls.Add(ok);
        form.AcceptButton = ok;
        // Cancel or an empty string returns false with newValue null, so the current connection is
        // kept.
        if (form.ShowDialog(parameters.Parent) != DialogResult.OK || string.IsNullOrEmpty(text.Text))
          return false;
        // The connection is made by the container of the parameters' provider, given the typed
        // string as its only argument.
        newValue = ServiceManager.GetContainer(parameters.ProviderId).Resolve<IDataConnectionSupport>(new object[] { text.Text });
        return true;
      }
    }

    public object GetValueFromModel(CmdEditorBuilderModel model)
    {
      return ((ConnectableCommandLineParameters)model.Parameters).Connection;
    }

    public void SetValueToModel(CmdEditorBuilderModel model, object value)
    {
      ((ConnectableCommandLineParameters)model.Parameters).Connection = value as IDataConnectionSupport;
    }
  }

  /// <summary>The /database attribute.</summary>
  public class DatabaseAttributeValueConverter : IAttributeValueConverter
  {
    public object GetValueFromModel(CmdEditorBuilderModel model)
    {
      return ((ConnectableCommandLineParameters)model.Parameters).DatabaseName;
    }

    /// <summary>
    /// The "as" cast means a value that isn't a string clears the database name.
    /// </summary>
    public void SetValueToModel(CmdEditorBuilderModel model, object value)
    {
      ((ConnectableCommandLineParameters)model.Parameters).DatabaseName = value as string;
    }
  }

  /// <summary>The /password attribute.</summary>
  public class PasswordAttributeValueConverter : IAttributeValueConverter
  {
    public object GetValueFromModel(CmdEditorBuilderModel model)
    {
      return ((ConnectableCommandLineParameters)model.Parameters).Password;
    }

    /// <summary>
    /// The "as" cast means a value that isn't a string clears the password.
    /// </summary>
    public void SetValueToModel(CmdEditorBuilderModel model, object value)
    {
      ((ConnectableCommandLineParameters)model.Parameters).Password = value as string;
    }
  }
}
