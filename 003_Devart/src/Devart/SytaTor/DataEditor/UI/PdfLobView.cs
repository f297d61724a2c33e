using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Devart.SytaTor
{
  /// <summary>
  /// Plain stand-in for the PDF viewer of the host's control suite, which renders pages: it checks that the
  /// value is a PDF document and shows its size. Data that isn't a PDF document is refused with
  /// ArgumentException, as the model expects.
  /// </summary>
  internal class PdfLobView : LobViewBase
  {
    private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

    public PdfLobView(PdfLobViewModel model)
    {
      Controls.Add(label);
    }

    public void TryToLoad(MemoryStream stream)
    {
      byte[] header = new byte[5];
      stream.Position = 0;
      int read = stream.Read(header, 0, header.Length);
      stream.Position = 0;
      if (read < header.Length || Encoding.ASCII.GetString(header) != "%PDF-")
        throw new ArgumentException("The value is not a PDF document.", nameof(stream));
      label.Text = string.Format("PDF document, {0} bytes", stream.Length);
    }
  }
}
