/*
 * Base for editors that show one LOB value. LoadData moves the ValueChanged subscription to the
 * new source and reloads, and every later change in that source reloads again. Each reload runs
 * the subclass OnLoadData; a LobFormatException from it, or a null source, marks the value
 * invalid, so GetView returns the error view instead of the editor view. StatusText is announced
 * after every reload, whether it succeeded or not.
 */
using System;

namespace Devart.SytaTor
{
  internal abstract class SingleLobViewModel : LobViewModelBase
  {
    private readonly Lazy<ErrorLobView> errorView = new Lazy<ErrorLobView>();
    private bool isLobValueValid = true;

    protected abstract LobViewBase View { get; }

    public abstract void ApplyChanges();

    public override LobFormat CurrentFormat
    {
      get { return LobData?.DetectedFormat ?? LobFormat.Null; }
    }

    public virtual string StatusText
    {
      get
      {
        if (LobData?.IsKnownSize != true)
          return GetStatus(NativeFormat);

        return GetStatus(LobSize, NativeFormat);
      }
    }

    public virtual bool IsLobValueValid
    {
      get => isLobValueValid;
      private set => isLobValueValid = value;
    }

    public override bool IsEmpty => LobSize == 0;

    protected ILobData LobData { get; private set; }

    private long LobSize => LobData?.Size ?? 0;

    public override void CopyToClipboard()
    {
      LobUtils.CopyLobDataToClipboard(LobData, NativeFormat);
    }

    protected virtual object GetFormattedValue()
    {
      return LobData?.GetFormattedValue(NativeFormat) ?? string.Empty;
    }

    public override LobViewBase GetView()
    {
      if (!IsLobValueValid)
        return errorView.Value;
      return View;
    }
    
    public override void Clear()
    {
      LoadData(null);
    }

    public void LoadData(ILobData lobData)
    {
      // Unsubscribing from the previous source first keeps only the current source able to trigger
      // reloads.
      if (LobData != null)
        LobData.ValueChanged -= OnValueChanged;
      LobData = lobData;
      if (LobData != null)
        LobData.ValueChanged += OnValueChanged;
      LoadData();
    }

    private void LoadData()
    {
      try
      {
        OnLoadData();
        // A null source, as after Clear, counts as invalid even when OnLoadData succeeds.
        IsLobValueValid = LobData != null;
      }
      catch (LobFormatException)
      {
        IsLobValueValid = false;
      }
      OnPropertyChanged(nameof(StatusText));
    }

    private void OnValueChanged(object _, EventArgs __)
    {
      LoadData();
    }
  }
}
