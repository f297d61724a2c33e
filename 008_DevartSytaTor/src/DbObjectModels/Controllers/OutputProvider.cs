/*
 * Accumulates script text in a TextWriter, tracks the current line's length, and can wrap lists of
 * values so lines stay near a 4096-character width. The writer starts null, so an Initialize
 * overload (or the StringBuilder constructor with a non-null builder) must run before Write or
 * WriteLine. With AutoValuesNewLine on, BeginFormatValues opens a values list and each
 * BeginFormatValue/EndFormatValue pair diverts Write into a private buffer; closing the outermost
 * value checks the buffered text against the remaining width, may write a line break, then writes
 * the value.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace Devart.SytaTor.DbObjectModels.Controllers
{
    public class OutputProvider
    {
        public OutputProvider()
        {
        }

        public OutputProvider(StringBuilder stringBuilder)
        {
            Initialize(stringBuilder);
        }

        public TextWriter TextWriter
        {
            get
            {
                // Writes made through the returned writer outside a value go straight to output
                // without updating Length.
                if (_valueFormattingCount > 0)
                    return _valueWriter;
                else
                    return _textWriter;
            }
        }

        public long RemainValuesLength
        {
            get
            {
                // Returns -1 outside a BeginFormatValues/EndFormatValues span or when
                // AutoValuesNewLine is off; otherwise the characters left on the current line.
                if (_remainValuesLength >= 0)
                    return _remainLength;
                else
                    return -1;
            }
        }

        public bool AutoValuesNewLine
        {
            get { return _autoValuesNewLine; }
            set { _autoValuesNewLine = value; }
        }

        private static int _maxLineWidth = 4096;
        private TextWriter _textWriter;
        private int _valueFormattingCount;
        private StringBuilder _valueBuilder;
        private TextWriter _valueWriter;
        private bool _autoValuesNewLine;
        private static int _initialCapacity = 2048;

        public void Write(char c)
        {
            Write(c.ToString());
        }

        public void Write(string format, object arg0)
        {
            var s = string.Format(CultureInfo.InvariantCulture, format, arg0);
            Write(s);
        }

        public void Write(string format, params object[] args)
        {
            var s = string.Format(CultureInfo.InvariantCulture, format, args);
            Write(s);
        }
        
        public void Write(string str)
        {
            if (_valueFormattingCount > 0)
            {
                _valueBuilder.Append(str);
            }
            else
            {
                // Length counts characters since the last WriteLine; a string containing its own
                // newlines is still counted in full.
                Length += str.Length;
                _textWriter.Write(str);
            }
        }

        public void WriteLine()
        {
            Length = 0;
            _textWriter.WriteLine();
        }
        
        public void Initialize()
        {
            _textWriter = new StringWriter(new StringBuilder(_initialCapacity));
        }
        
        public void Initialize(StringBuilder builder)
        {
            if (builder != null)
                _textWriter = new StringWriter(builder);
        }

        public void Initialize(TextWriter writer)
        {
            _textWriter = writer;
        }
        
        public void BeginFormatValues()
        {
            if (!AutoValuesNewLine)
                return;

            _remainValuesLength = 0;
            // Example: with 1000 characters on the line, 3096 remain for values; a line already
            // past 4096 clamps to 0, so the first non-empty value starts a new line.
            _remainLength = _maxLineWidth - (int)Length;
            if (_remainLength < 0)
                _remainLength = 0;
        }
        
        public void EndFormatValues()
        {
            if (!AutoValuesNewLine)
                return;

            _remainValuesLength = -1;
            _remainLength = -1;
        }
        
        public void BeginFormatValue()
        {
            if (!AutoValuesNewLine)
                return;

            // Nesting is counted so only the outermost EndFormatValue flushes, and the buffer is
            // cleared only when the outermost value begins.
            _valueFormattingCount++;
            if (_valueBuilder == null)
            {
                _valueBuilder = new StringBuilder(_maxLineWidth);
                _valueWriter = new StringWriter(_valueBuilder);
            }

            if (_valueFormattingCount == 1)
                _valueBuilder.Length = 0;
        }
        
        public void EndFormatValue()
        {
            if (!AutoValuesNewLine)
                return;

            _valueFormattingCount--;
            if (_valueFormattingCount > 0)
                return;
            var value = _valueBuilder.ToString(); 
            // Wrapping applies only between BeginFormatValues and EndFormatValues, where
            // _remainValuesLength is 0.
            if (_autoValuesNewLine && _remainValuesLength >= 0)
                NewLineValueIfNeeds(value);

            Write(value);
            _valueBuilder.Length = 0;
        }


        /// <summary>
        /// After this, Write and WriteLine throw until Initialize is called again.
        /// </summary>
        public void DeInitialize()
        {
            _textWriter.Flush();
            _textWriter = null;
        }

        public override string ToString()
        {
            // Returns empty when a non-StringWriter was supplied or after DeInitialize.
            if (_textWriter is StringWriter st)
                return st.GetStringBuilder().ToString();

            return string.Empty;
        }

        private long _remainValuesLength = -1;
        private int _remainLength = -1;

        private void NewLineValueIfNeeds(string value)
        {
            // Example: with 10 characters remaining, a 12-character value triggers WriteLine and
            // resets the budget to 4096, leaving 4096 - 12 - 2 = 4082.
            if (RemainValuesLength < value.Length)
            {
                WriteLine();

                _remainValuesLength = 0;
                _remainLength = _maxLineWidth;
            }

            // Two more characters are reserved for the separator after each value, and the result
            // is clamped at 0.
            _remainLength -= value.Length;
            //value + delemiter
            _remainLength -= 2;
            if (_remainLength < 0)
                _remainLength = 0;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private long _Length;

        public long Length { get => _Length; private set => _Length = value; }
    }
}
