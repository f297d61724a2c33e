/*
 * Redirects TextWriter output to caller-supplied delegates: strings and line breaks go to one
 * callback, single characters go to another, and Encoding reports the encoding passed to the
 * constructor.
 */
using System;
using System.Text;
using System.IO;

namespace Output.Redirection {
    class CallbackTextWriter : TextWriter
    {

        private Encoding _encoding;
        private Action<string, bool> _onWrote;
        private Action<char> _onWroteChar;

        public override Encoding Encoding {
            get {
                return _encoding;
            }
        }

        public override void Write(string value) {
            _onWrote.Invoke(value, false);
        }

        public override void WriteLine() {
            // Sends Environment.NewLine, not this writer's NewLine property, so setting NewLine on
            // this instance has no effect on this overload.
            _onWrote.Invoke(Environment.NewLine, false);
        }

        public override void Write(char value) {
            _onWroteChar.Invoke(value);
        }

        public CallbackTextWriter(Encoding encoding, Action<string, bool> onWrote, Action<char> onWroteChar) {
            this._encoding = encoding;
            this._onWrote = onWrote;
            this._onWroteChar = onWroteChar;
        }
    }

}
