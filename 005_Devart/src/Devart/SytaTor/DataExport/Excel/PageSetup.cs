namespace Devart.SytaTor.DataExport.Excel
{
  using System.IO;

  /// <summary>
  /// Holds the four margin records and the page setup record of a legacy binary worksheet.
  /// </summary>
  internal class PageSetup
  {
    private Margin fLeftMargin = new Margin(RecordTypes.LEFTMARGIN);
    private Margin fRightMargin = new Margin(RecordTypes.RIGHTMARGIN);
    private Margin fTopMargin = new Margin(RecordTypes.TOPMARGIN);
    private Margin fBottomMargin = new Margin(RecordTypes.BOTTOMMARGIN);
    private Setup fSetup = new Setup();



    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public PageSetup()
    {
    }

    // property MarginLeft getter
    public Margin MarginLeft
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fLeftMargin;
      }
    }

    // property MarginRight getter
    public Margin MarginRight
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fRightMargin;
      }
    }

    // property MarginTop getter
    public Margin MarginTop
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return fTopMargin;
      }
    }

    // property MarginBottom getter
    public Margin MarginBottom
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
    /// Records go out in a fixed order: left, right, top and bottom margin, then page setup.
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
