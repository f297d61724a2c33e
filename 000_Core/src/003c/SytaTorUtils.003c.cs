using System.Data;
using System.IO;
using System.Windows.Forms;
using Devart.SytaTor.Data;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    /// <summary>Asks for a file of the format's extension and writes the text to it.</summary>
    public static void SaveToFile(string text, FileFormats format, IWin32Window owner = null, string fileName = null)
    {
      string extension = format.ToString().ToLowerInvariant();
      using (SaveFileDialog dialog = new SaveFileDialog { FileName = fileName, DefaultExt = extension, Filter = $"{format} (*.{extension})|*.{extension}" })
      {
        if (dialog.ShowDialog(owner) == DialogResult.OK)
          File.WriteAllText(dialog.FileName, text);
      }
    }

    /// <summary>The value of a schema table's column in the given row, or the default where the column is missing or null.</summary>
    public static T SafeGetSchemaValue<T>(DataTable schema, int row, string column, T defaultValue)
    {
      if (schema == null || row < 0 || row >= schema.Rows.Count || !schema.Columns.Contains(column))
        return defaultValue;
      object value = schema.Rows[row][column];
      return value is T ? (T)value : defaultValue;
    }
  }
}
