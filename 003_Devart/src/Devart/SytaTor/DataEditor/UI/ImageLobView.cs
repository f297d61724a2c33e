using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
  /// <summary>
  /// Shows an image value; scaled to fit the view when the model asks for it, else at its own size with
  /// scroll bars. The scale the image is shown at goes back to the model for its status.
  /// </summary>
  internal class ImageLobView : LobViewBase
  {
    private readonly ImageLobViewModel model;
    private readonly PictureBox picture = new PictureBox();

    public ImageLobView(ImageLobViewModel model)
    {
      this.model = model;
      AutoScroll = true;
      Controls.Add(picture);
      model.PropertyChanged += ModelOnPropertyChanged;
      ShowImage();
    }

    private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ImageLobViewModel.Value) || e.PropertyName == nameof(ImageLobViewModel.ScaleImage))
        ShowImage();
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      ShowImage();
    }

    private void ShowImage()
    {
      Image image = model.Value;
      picture.Image = image;
      if (model.ScaleImage)
      {
        picture.Dock = DockStyle.Fill;
        picture.SizeMode = PictureBoxSizeMode.Zoom;
        model.ActualScale = image == null || image.Width == 0 || image.Height == 0 ? 1f
          : Math.Min(1f, Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height));
      }
      else
      {
        picture.Dock = DockStyle.None;
        picture.SizeMode = PictureBoxSizeMode.AutoSize;
        model.ActualScale = 1f;
      }
    }
  }
}
