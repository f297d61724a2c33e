/*
 * Relays progress reports to ProgressChanged subscribers synchronously; with no subscriber a
 * report is dropped.
 */
using System;

namespace Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy
{
    internal sealed class InvalidObjectProgressReporter : IProgress<InvalidObjectProgressEventArgs>
    {
        public event EventHandler<InvalidObjectProgressEventArgs> ProgressChanged;

        public void Report(InvalidObjectProgressEventArgs value)
        {
            this.ProgressChanged?.Invoke(this, value);
        }
    }
}
