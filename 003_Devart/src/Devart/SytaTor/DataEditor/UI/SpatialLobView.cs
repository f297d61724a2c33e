using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.SytaTor
{
  /// <summary>
  /// Shows a spatial value as its text; the drawing of its shapes (GeometryDrawControl) is a WPF control
  /// that is not built here.
  /// </summary>
  internal class SpatialLobView : LobViewBase
  {
    private readonly SpatialLobViewModel model;
    private readonly TextBox text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, BorderStyle = BorderStyle.None };

    public SpatialLobView(SpatialLobViewModel model)
    {
      this.model = model;
      Controls.Add(text);
      text.Text = model.StatusText;
      model.PropertyChanged += ModelOnPropertyChanged;
    }

    private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(SpatialLobViewModel.StatusText))
        text.Text = model.StatusText;
    }
  }
}
