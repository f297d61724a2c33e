using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// Notifications: a small window at the bottom right of the screen with the image, caption and text, shown
  /// after BeforeShowDelay and closed after AutoHideDelay; a click on it hands its caption to ItemClick. Given
  /// an output (the command-line shell, which has no window), the caption and text are written there.
  /// </summary>
  public sealed class NotificationService : INotificationService
  {
    private readonly IOutput output;

    public NotificationService(IOutput output = null)
    {
      this.output = output;
    }

    public void ShowNotivication(NotificationInfo ni)
    {
      if (output != null)
      {
        output.WriteMessage(string.IsNullOrEmpty(ni.Caption) ? ni.Text : ni.Caption + ": " + ni.Text);
        ni.Closed?.Invoke();
        return;
      }
      Form alert = new Form
      {
        FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, TopMost = true, Text = ni.Caption,
        StartPosition = FormStartPosition.Manual, Size = new Size(320, 110)
      };
      Rectangle area = Screen.PrimaryScreen.WorkingArea;
      alert.Location = new Point(area.Right - alert.Width - 8, area.Bottom - alert.Height - 8);
      Label text = new Label { Text = ni.Text, Dock = DockStyle.Fill, Padding = new Padding(8), Cursor = Cursors.Hand };
      text.Click += (sender, e) => ni.ItemClick?.Invoke(ni.Caption);
      alert.Controls.Add(text);
      Image image = ni.Image ?? (ni.ImageId > 0 ? ServiceManager.TryGetService<IImageRepository>()?.GetImage(ni.ImageId) : null);
      if (image != null)
        alert.Controls.Add(new PictureBox { Image = image, Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.CenterImage, Width = image.Width + 16 });
      alert.FormClosed += (sender, e) => ni.Closed?.Invoke();

      Timer timer = new Timer { Interval = ni.BeforeShowDelay > 0 ? ni.BeforeShowDelay : 1 };
      timer.Tick += (sender, e) =>
      {
        if (!alert.Visible)
        {
          alert.Show();
          timer.Interval = ni.AutoHideDelay > 0 ? ni.AutoHideDelay : int.MaxValue;
          return;
        }
        timer.Dispose();
        alert.Close();
      };
      alert.FormClosed += (sender, e) => timer.Dispose();
      timer.Start();
    }
  }
}
