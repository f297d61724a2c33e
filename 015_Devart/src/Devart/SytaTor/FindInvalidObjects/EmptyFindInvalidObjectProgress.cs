using System;
using System.Threading;
using Devart.Shell;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;

namespace Devart.SytaTor.FindInvalidObjects
{
  /// <summary>
  /// The progress a search gets when nobody watches it: it keeps the values and the cancellation and reports found
  /// objects through its event, and shows nothing.
  /// </summary>
  public class EmptyFindInvalidObjectProgress : IFindInvalidObjectProgress
  {
    private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

    public EmptyFindInvalidObjectProgress()
    {
      CancellationToken = cancellation.Token;
      MaxValue = 100;
    }

    public CancellationToken CancellationToken { get; set; }

    public int CurrentValue { get; set; }

    public int MaxValue { get; set; }

    public int StartValue { get; set; }

    public void StartProgress(string message)
    {
    }

    public void FinishProgress()
    {
    }

    public void SetMessage(string message)
    {
    }

    public void SetMessage(Exception exception)
    {
    }

    public void SetMessage(string message, InvalidObjectModel model)
    {
      InvalidObjectFound?.Invoke(this, new EventArgs<InvalidObjectModel>(model));
    }

    public void Cancel()
    {
      cancellation.Cancel();
    }

    public void Dispose()
    {
      cancellation.Dispose();
    }

    public event EventHandler<EventArgs<InvalidObjectModel>> InvalidObjectFound;
  }
}
