/*
 * Groups the worksheet page settings, four margin records and one Setup record, and writes them as
 * one block. Callers adjust the objects returned by the getters, which are the stored instances
 * themselves, and then call Write.
 */
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Excel
{
  using System.IO;

  internal class PageSetup
  {
    /// <summary>
    /// Each margin record is built with its own RecordTypes code, so the four share a class but
    /// write distinct records.
    /// </summary>
    private MarginRecord fLeftMargin = new MarginRecord(RecordTypes.LEFTMARGIN);
    private MarginRecord fRightMargin = new MarginRecord(RecordTypes.RIGHTMARGIN);
    private MarginRecord fTopMargin = new MarginRecord(RecordTypes.TOPMARGIN);
    private MarginRecord fBottomMargin = new MarginRecord(RecordTypes.BOTTOMMARGIN);
    private Setup fSetup = new Setup();



    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public PageSetup()
    {
    }

    // property MarginLeft getter
    public MarginRecord MarginLeft
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fLeftMargin;
      }
    }

    // property MarginRight getter
    public MarginRecord MarginRight
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fRightMargin;
      }
    }

    // property MarginTop getter
    public MarginRecord MarginTop
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fTopMargin;
      }
    }

    // property MarginBottom getter
    public MarginRecord MarginBottom
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fBottomMargin;
      }
    }

    // property Page getter
    public Setup Page
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fSetup;
      }
    }

    /// <summary>
    /// Write order is fixed: left, right, top and bottom margins, then Setup. Changing it changes
    /// the order of records in the output stream, and nothing is written here to mark or separate
    /// the group.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Write(Stream stream)
    {
      fLeftMargin.Write(stream);
      fRightMargin.Write(stream);
      fTopMargin.Write(stream);
      fBottomMargin.Write(stream);
      fSetup.Write(stream);
    }
  }
}
