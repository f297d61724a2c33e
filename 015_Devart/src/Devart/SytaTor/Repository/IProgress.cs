using System;
using System.Threading;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// Progress of a long search: a value between StartValue and MaxValue, messages and errors of the current step,
  /// and the token that cancels it.
  /// </summary>
  public interface IProgress
  {
    CancellationToken CancellationToken { get; set; }

    int CurrentValue { get; set; }

    int MaxValue { get; set; }

    int StartValue { get; set; }

    void StartProgress(string message);

    void FinishProgress();

    void SetMessage(string message);

    void SetMessage(Exception exception);
  }
}
