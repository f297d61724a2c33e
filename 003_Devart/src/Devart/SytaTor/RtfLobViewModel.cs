/*
 * Holds an RTF LOB as a string and remembers the text read at load time, reporting it as modified
 * whenever the edited Value differs from that snapshot. Loading reads the rich-text form, sets
 * Value and then asks the view whether the text is valid, failing with LobFormatException if not.
 * StatusText counts the characters of Value instead of using the LOB size.
 */
using System;

namespace Devart.SytaTor
{
  internal class RtfLobViewModel : SingleLobViewModel
  {
    private readonly Lazy<RtfLobView> rtfView;
    private string value;
    private string originalRtf;

    public RtfLobViewModel()
    {
      rtfView = new Lazy<RtfLobView>(() => new RtfLobView(this));
    }

    public override bool Modified
    {
      get { return Value != originalRtf; }
    }

    public string Value
    {
      get { return value; }

      set
      {
        if (value == this.value)
          return;

        this.value = value;

        // Modified and StatusText both derive from Value, so bindings on them are refreshed along
        // with it.
        OnPropertyChanged(nameof(Value));
        OnPropertyChanged(nameof(StatusText));
        OnPropertyChanged(nameof(Modified));
      }
    }

    public override string StatusText
    {
      get
      {
        if (LobData?.IsKnownSize != true)
          return GetStatus(NativeFormat);
        return GetStatus(Value.Length, NativeFormat);
      }
    }

    public override bool IsEmpty
    {
      get { return Value.Length == 0; }
    }

    public override LobFormat NativeFormat
    {
      get { return LobFormat.RichText; }
    }

    public override bool IsNull
    {
      get { return Value == null; }
    }

    protected override LobViewBase View
    {
      get { return rtfView.Value; }
    }

    public override void ApplyChanges()
    {
      LobData.Value = Value;
    }

    protected override void OnLoadData()
    {
// ReSharper disable once UnusedVariable
      bool initView = View != null;
      originalRtf = (string)GetFormattedValue();
      Value = originalRtf;
      if (!rtfView.Value.IsValueValid)
        throw new LobFormatException();
      base.OnLoadData();
    }
  }
}
