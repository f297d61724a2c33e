/*
 * Keeps the stylesheet's border list and a name-to-index map, so styles can refer to borders by
 * name. Construction replaces any existing Borders element and seeds it with an empty border under
 * the key Default at index 0, which also serves as the fallback for unknown names.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel2007
{
  using System.Collections.Generic;
  using System.Linq;
  using DocumentFormat.OpenXml;
  using DocumentFormat.OpenXml.Spreadsheet;

  internal class ExcelBorders
  {
    private Stylesheet fStylesheet;
    private Dictionary<string, uint> fDict = new Dictionary<string, uint>();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ExcelBorders(Stylesheet stylesheet)
    {
      fStylesheet = stylesheet;
      fStylesheet.Borders = new Borders();
      Border defaultBorder = new Border();
      defaultBorder.LeftBorder = new LeftBorder();
      defaultBorder.RightBorder = new RightBorder();
      defaultBorder.TopBorder = new TopBorder();
      defaultBorder.BottomBorder = new BottomBorder();
      defaultBorder.DiagonalBorder = new DiagonalBorder();

      Add("Default", defaultBorder);
    }

    /// <summary>
    /// Appends the border, resets the Count attribute from the child elements, saves the stylesheet
    /// and maps the key to the last index. A key already present makes fDict.Add throw after the
    /// border has been appended and saved.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Add(string key, Border border)
    {
      fStylesheet.Borders.AppendChild(border);
      fStylesheet.Borders.Count = (uint)fStylesheet.Borders.Elements<Border>().Count();
      fStylesheet.Save();
      fDict.Add(key, (uint)fStylesheet.Borders.Count-1);
    }

    /// <summary>
    /// Unknown keys return 0, the Default border.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public UInt32 GetBorderIndex(string key)
    {
      uint index;
      if (fDict.TryGetValue(key, out index))
        return index;
      else
        return 0;
    }
  }
}
