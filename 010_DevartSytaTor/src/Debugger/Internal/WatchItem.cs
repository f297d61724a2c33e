/*
 * Holds one debugger watch: the entered text, the parsed expression, the last evaluated value and
 * whether that value is valid.
 */
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger.Internal
{
    internal class WatchItem : IWatch
    {
        private string watchText;
        /// <summary>
        /// Stays null until the text parses; WatchManager evaluates no value for a watch whose
        /// expression is null.
        /// </summary>
        private IWatchExpression expression;
        private string value;
        private bool isCorrect;

        public WatchItem(string text)
        {
            WatchText = text;
            // A new watch starts as correct; only a failed parse or a missing evaluation result
            // sets this to false.
            IsCorrect = true;
        }

        public string WatchText
        {
            get
            {
                return watchText;
            }

            set
            {
                watchText = value;
            }
        }

        public IWatchExpression Expression
        {
            get
            {
                return expression;
            }

            set
            {
                expression = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                // The this qualifier separates the field from the setter's implicit value
                // parameter.
                this.value = value;
            }
        }

        public bool IsCorrect
        {
            get
            {
                return isCorrect;
            }

            set
            {
                isCorrect = value;
            }
        }
    }
}
