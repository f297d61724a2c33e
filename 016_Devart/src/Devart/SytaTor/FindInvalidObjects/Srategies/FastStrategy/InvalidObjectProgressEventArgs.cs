/*
 * Progress notification that also carries a text step label alongside the base progress value and
 * data.
 */
using Devart.SytaTor.FindInvalidObjects.Models;

namespace Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy
{
    public class InvalidObjectProgressEventArgs : ProgressEventArgs
    {
        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        private string progressStep;

        public InvalidObjectProgressEventArgs(long progress, string progressStep, object data)
            : base(progress, data)
        {
            this.progressStep = progressStep;
        }

        public string ProgressStep
        {
            get { return this.progressStep; }
        }
    }
}
