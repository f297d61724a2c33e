using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    /// <summary>
    /// Asks for a file of the format (its extension) with the save dialog, starting from the file name, and writes the
    /// text to it; returns the file's name, or null when the dialog is cancelled.
    /// </summary>
    public static string SaveToFile(string text, FileFormats format, IWin32Window owner = null, string fileName = null)
    {
      string extension = format == FileFormats.Text ? "txt" : format == FileFormats.Excel ? "xls" : format == FileFormats.Excel2007 ? "xlsx" : format.ToString().ToLowerInvariant();
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
        dialog.Filter = string.Format("{0} files (*.{1})|*.{1}|All files (*.*)|*.*", format, extension);
        dialog.DefaultExt = extension;
        dialog.FileName = fileName;
        if (dialog.ShowDialog(owner) != DialogResult.OK)
          return null;
        File.WriteAllText(dialog.FileName, text, Encoding.UTF8);
        return dialog.FileName;
      }
    }
  }
}
