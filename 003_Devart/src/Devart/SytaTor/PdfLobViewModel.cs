/*
 * Loads binary LOB bytes into a lazily created PDF view and writes the same bytes back on apply. A
 * load fails with LobFormatException when the bytes are missing, empty or rejected by the view
 * with an ArgumentException. A failed load leaves the stream unset, so IsNull reports true.
 */
using System;
using System.IO;
using System.Linq;

namespace Devart.SytaTor
{
  internal class PdfLobViewModel : SingleLobViewModel
  {
    private readonly Lazy<PdfLobView> pdfView;
    private MemoryStream memoryStream;

    public PdfLobViewModel()
    {
      pdfView = new Lazy<PdfLobView>(() => new PdfLobView(this));
    }

    protected override LobViewBase View
    {
      get { return pdfView.Value; }
    }
    
    public override bool IsNull
    {
      get { return memoryStream == null; }
    }

    public override void ApplyChanges()
    {
      LobData.Value = memoryStream.GetBuffer();
    }

    protected override void OnLoadData()
    {
      byte[] data = LobData?.GetFormattedValue(LobFormat.Binary) as byte[];
      if (data == null || data.Length == 0)
        throw new LobFormatException();
      try
      {
// ReSharper disable once PossibleNullReferenceException
        memoryStream = new MemoryStream(data, 0, data.Count(), false, true);
        pdfView.Value.TryToLoad(memoryStream);
        base.OnLoadData();
      }
      catch (ArgumentException)
      {
        memoryStream = null;
        throw new LobFormatException();
      }
    }
  }
}
