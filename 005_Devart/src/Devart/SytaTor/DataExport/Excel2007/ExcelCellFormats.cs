/*
 * Follows the same registry pattern for cell formats: the constructor replaces the stylesheet's
 * CellFormats with one default format, with its number format, font, fill and format ids all 0,
 * registered as Default at index 0.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel2007
{
  using System.Collections.Generic;
  using System.Linq;
  using DocumentFormat.OpenXml.Spreadsheet;

  internal class ExcelCellFormats
  {
    private Stylesheet fStylesheet;
    private Dictionary<string, uint> fDict = new Dictionary<string, uint>();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ExcelCellFormats(Stylesheet stylesheet)
    {
      fStylesheet = stylesheet;
      stylesheet.CellFormats = new CellFormats();
      CellFormat cf = new CellFormat();
      cf.NumberFormatId = 0;
      cf.FontId = 0;
      cf.FillId = 0;
      cf.FormatId = 0;

      Add("Default", cf);
    }

    /// <summary>
    /// The index is the element's child count minus one, so the first Add gives 0 and the next
    /// gives 1; a duplicate key throws after the format has already been appended.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Add(string key, CellFormat format)
    {
      fStylesheet.CellFormats.AppendChild(format);
      fStylesheet.CellFormats.Count = (uint)fStylesheet.CellFormats.Elements<CellFormat>().Count();
      fStylesheet.Save();
      fDict.Add(key, (uint)(fStylesheet.CellFormats.Count() - 1));
    }

    /// <summary>
    /// Unknown keys fall back to 0, the default format.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public UInt32 GetStyleIndex(string key)
    {
      uint index;
      if (fDict.TryGetValue(key, out index))
        return index;
      else
        return 0;
    }

  }
}
