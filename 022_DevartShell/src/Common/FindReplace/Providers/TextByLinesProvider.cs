using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Devart.Shell.Common.FindReplace.Providers
{
    /// <summary>
    /// Provider of matchings text. Stores in memory only one line and feels
    /// more like a wrapper of <i>source IEnumerator</i>.
    /// </summary>
    public class TextByLinesProvider : ITextByLinesProvider, IDisposable
    {
        IEnumerator<string> _source;
        string _currentLine;
        int _curSourceLine = -1;
        int _curLine = -1;
        int _endLine = -1;
        StreamWriter _writer;

        /// <summary>
        /// Construct provider based on <i>source IEnumerator</i>.
        /// </summary>
        /// <param name="source"><i>IEnumerator</i> to manage</param>
        /// <param name="writer">Writer to output lines to</param>
        public TextByLinesProvider(IEnumerator<string> source, StreamWriter writer = null)
        {
            this._source = source;
            this._writer = writer;
        }

        #region ITextByLineProvider implementation

        public string this[int index]
        {
            get
            {
                // Indices may only repeat or advance by one, because the source enumerator cannot
                // rewind and only the current line is held in memory.
                if ((index - _curLine) > 1)
                    throw new ArgumentException("Requested index should be the same as previous requested or greater than it for 1");
                
                // -- requested same line again
                if (index == _curLine) return _currentLine;

                // -- line completed, save it if needs  
                if (_writer != null && _curLine >= 0)
                    _writer.WriteLine(_currentLine);

                // When the source is exhausted the index stays unchanged and null is returned, so
                // callers must treat null as the end of text.
                if (_MoveNext(index))
                {
                    _currentLine = _source.Current;
                    _curLine = index;
                }
                else
                    _currentLine = null;

                return _currentLine;
            }

            // The setter ignores the index and always overwrites the current line.
            set
            {
                _currentLine = value;
            }
        }

        public Point End
        {
            get
            {
                // The end is the current line when it is the last one, otherwise the line after
                // it; the column is int.MaxValue so the whole line counts as searchable.
                return new Point(int.MaxValue,
                                 (_IsLastLine() ? _curLine + 1
                                                : _curLine + 2) - 1);
            }
        }

        public Point Start
        {
            get { return Point.Empty; }
        }

        public bool IsLineHidden(int line)
        {
            return false;
        }

        /// <summary>
        /// Replaces single line content within a Span.
        /// </summary>
        /// <param name="replaceWith">Text to use when line content is replaced</param>
        /// <param name="span">Span to replace</param>
        /// <returns>Changed line</returns>
        public string Replace(string replaceWith, TextSpan span)
        {
            // Span columns are offsets within the current line only; the result is kept so that
            // Dispose or the next advance writes the edited text.
            _currentLine = _currentLine.Remove(span.Left, span.Right - span.Left)
                                       .Insert(span.Left, replaceWith);
            return _currentLine;
        }
        #endregion

        #region IDisposable member

        /// <summary>
        /// Flushes changed text to output stream and closes it. 
        /// </summary>
        public void Dispose()
        {
            // Lines that the search has not reached, the one read ahead among them, are copied
            // as they are, so a search stopped early still writes the whole text.
            while (_writer != null && !_IsLastLine())
                _currentLine = this[_curLine + 1];

            if (_source != null)
                _source.Dispose();

            if (_writer != null)
            {
                // The last line is written without a trailing newline, so the output does not gain
                // an extra empty line at the end.
                _writer.Write(_currentLine);
                _writer.Close();
            }
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// Moves provider to line <i>index</i>
        /// </summary>
        /// <param name="index">Number of line, where to move</param>
        /// <returns>True if moved, false overwise</returns>
        private bool _MoveNext(int index)
        {
            // Once the source has run out, _endLine blocks any further MoveNext calls on the
            // finished enumerator.
            if (_source == null || (_endLine >= 0 && index >= _endLine))
                return false;

            while (_curSourceLine < index)
            {
                if (_source.MoveNext() == false)
                {
                    // _endLine records the first index past the data, so a later request at or
                    // beyond it fails immediately.
                    _endLine = ++_curSourceLine;
                    return false;
                }
                
                // -- write moved line if needs
                if (_writer != null && _curSourceLine < _curLine)
                    _writer.WriteLine(_source.Current);

                ++_curSourceLine;
            }

            return true;
        }

        private bool _IsLastLine()
        {
            // This peeks one line ahead, which advances the enumerator; the next indexer call for
            // _curLine + 1 then reuses that position without reading again.
            return !_MoveNext(_curLine + 1);
        }
        #endregion
    }
}
