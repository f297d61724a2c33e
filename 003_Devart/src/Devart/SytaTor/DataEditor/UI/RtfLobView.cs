using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.SytaTor
{
  /// <summary>
  /// Shows a rich-text value; edits go back to the model as RTF. A value the rich text box can't read is
  /// not valid (the model then shows the error view).
  /// </summary>
  internal class RtfLobView : LobViewBase
  {
    private readonly RtfLobViewModel model;
    private readonly RichTextBox editor = new RichTextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
    private bool loading;

    public RtfLobView(RtfLobViewModel model)
    {
      this.model = model;
      Controls.Add(editor);
      editor.ReadOnly = model.ReadOnly;
      editor.TextChanged += OnTextChanged;
      model.PropertyChanged += ModelOnPropertyChanged;
    }

    /// <summary>Whether the model's value loaded as rich text.</summary>
    public bool IsValueValid { get; private set; } = true;

    private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(RtfLobViewModel.Value))
        LoadValue();
      else if (e.PropertyName == "ReadOnly")
        editor.ReadOnly = model.ReadOnly;
    }

    private void LoadValue()
    {
      if (editor.Rtf == model.Value)
        return;
      loading = true;
      try
      {
        if (string.IsNullOrEmpty(model.Value))
          editor.Clear();
        else
          editor.Rtf = model.Value;
        IsValueValid = true;
      }
      catch (ArgumentException)
      {
        IsValueValid = false;
      }
      finally
      {
        loading = false;
      }
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      if (!loading)
        model.Value = editor.Rtf;
    }
  }
}
