/*
 * Registers custom number format codes in the stylesheet and hands out their numeric ids, so cell
 * formats can reference them. Ids start at 1000 and grow by one per new code, and the constructor
 * replaces any existing NumberingFormats element.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel2007
{
  using System.Collections.Generic;
  using DocumentFormat.OpenXml;
  using DocumentFormat.OpenXml.Spreadsheet;

  internal class ExcelDataFormats
  {
    private Stylesheet fStylesheet;
    private Dictionary<string, uint> fDict = new Dictionary<string, uint>();
    private uint fCurDataFormatId = 1000;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ExcelDataFormats(Stylesheet stylesheet)
    {
      fStylesheet = stylesheet;
      stylesheet.NumberingFormats = new NumberingFormats();
    }    

    /// <summary>
    /// Null, empty or already registered codes are ignored, so each code keeps its first id:
    /// Add("0.00") then Add("#,##0") gives 1000 and 1001, and a second Add("0.00") changes nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Add(string format)
    {
      if (String.IsNullOrEmpty(format) || fDict.ContainsKey(format))
        return;

      var newNumberingFormat = new NumberingFormat();
      newNumberingFormat.NumberFormatId = fCurDataFormatId;
      newNumberingFormat.FormatCode = (StringValue)format;
      fStylesheet.NumberingFormats.Append(newNumberingFormat);
      fDict.Add(format, fCurDataFormatId++);
    }

    /// <summary>
    /// Returns 0 for null, empty or unregistered codes, the same value the default cell format uses
    /// for its number format.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public UInt32 GetDataFormatIndex(string format)
    {
      uint index;
      if (String.IsNullOrEmpty(format) || !fDict.TryGetValue(format, out index))
        return 0;
      else
        return index;
    }

  }
}
