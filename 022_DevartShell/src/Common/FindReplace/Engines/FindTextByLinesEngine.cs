using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Devart.Shell.Common.FindReplace.Providers;
using Devart.Shell.Common.PatternMatching;

namespace Devart.Shell.Common.FindReplace.Engines
{
    /// <summary>
    /// Implements somewhat higher layer of FindTextEngine. 
    /// The input is a provider of text lines to search in.
    /// Every consequent call of a function resumes the search from the position
    /// where the previous one has stopped.
    /// </summary>
    public class FindTextByLinesEngine
    {
        /// <summary>
        /// The class that does all the work with matches. Note, the instance is
        /// reused from call-to-call, because building the match has been made
        /// once per instance.
        /// </summary>
        PmBase _patternMatcher;

        /// <summary>
        /// Current match's backward direction flag.
        /// </summary>
        bool _backward;

        /// <summary>
        /// Current match's cycled search flag.
        /// </summary>
        bool _cycled;

        /// <summary>
        /// When cycling, the end of text has been reached and the search continues from the other end.
        /// </summary>
        bool _cycledback;

        /// <summary>
        /// Where to start search. 
        /// </summary>
        Point _start;

        /// <summary>
        /// When cycling, where we have been started last time
        /// </summary>
        Point _curPos;

        /// <summary>
        /// Look in invisible (hidden) lines.
        /// </summary>
        bool _ignoreHidden;
        
        /// <summary>
        /// Lines to look in.
        /// </summary>
        ITextByLinesProvider _lines;

        /// <summary>
        /// Parameters that describe how to search.
        /// </summary>
        IFindReplaceParameters _parameters;


        /// <summary>
        /// Initializes an instance with lines and parameters.
        /// </summary>
        /// <param name="lines">Iterable lines to search in</param>
        /// <param name="parameters">Search parameters</param>
        public FindTextByLinesEngine(ITextByLinesProvider lines, IFindReplaceParameters parameters) :
            this(lines, parameters, lines.Start, true) { }

        /// <summary>
        /// Initializes an instance with lines, parameters and start position
        /// for the first search call.
        /// </summary>
        /// <param name="lines">Iterable lines to search in</param>
        /// <param name="parameters">Search parameters</param>
        /// <param name="start">The position in the lines to start the search</param>
        /// <param name="forwardOnly">True, if search in forward direction only, default False.</param>
        public FindTextByLinesEngine(ITextByLinesProvider lines, IFindReplaceParameters parameters,
                                     Point start, bool forwardOnly)
        {
            this.Parameters = parameters;
            this.Lines = lines;
            _start = start;
            // The single-argument constructor passes forwardOnly = true, which keeps both the
            // matcher and _backward forward even when Backward is set.
            this._patternMatcher = _CreateMatcher(forwardOnly);
            _curPos = start;

            // Backward has to be ignored when forwardOnly is set, so this flag stays in agreement
            // with the matcher's direction.
            this._backward = !forwardOnly && (parameters.Options & FindReplaceOptions.Backward) != 0;
            this._cycled = (parameters.Options & FindReplaceOptions.Cycled) != 0;
            this._ignoreHidden = (parameters.Options & FindReplaceOptions.OnHiddenText) != 0;
        }


        /// <summary>
        /// Returns matching between greedy and lazy matching, depending on the
        /// Parameters.Greedy flag.
        /// </summary>
        public string LastMatch
        {
            get
            {
                // A plain-text matcher returns the text at the last found offset; a regex matcher
                // returns the last Match value, or null when there was no match.
                string zzz = this._patternMatcher.GetMatchedString();
                return zzz;
            }
        }


        /// <summary>
        /// Gets instance of object providing lines being searched.
        /// </summary>
        public ITextByLinesProvider Lines
        {
            get { return this._lines; }
            private set { this._lines = value; }
        }

        /// <summary>
        /// Gets parameters
        /// </summary>
        public IFindReplaceParameters Parameters
        {
            get { return this._parameters; }
            private set { this._parameters = value; }
        }

        /// <summary>
        /// Returns replacing string, depending on the Parameters.Greedy flag.
        /// </summary>
        public string ReplaceWith
        {
            get
            {
                string zz = this._patternMatcher.GetReplaceString();
                return zz;
            }
        }


        /// <summary>
        /// Searches in lines for a first match with a pattern. 
        /// </summary>
        /// <returns>TextSpan structur, that specifies begin and end posiotion of a match.
        /// TextSpanN.Empty if no match found.</returns>
        public TextSpan Find()
        {
            // -- while there are more lines to search in,
            //    do the search
            while (!this.Parameters.CancelRequested && !this._NeedMoreLines())
            {
                // Every pass handles the segment of a single line, starting from _curPos.
                int line = _curPos.Y;

                // -- find the match
                TextFindResult results = (!_ignoreHidden && Lines.IsLineHidden(line))
                                             ? TextFindResult.Empty
                                             : _patternMatcher.Find(this._GetSegment());
                // For a forward search the match index is relative to the segment;
                // _EvaluateNewPosition changes x into a line column.
                int x = results.Index;
                _curPos = _EvaluateNewPosition( ref x, results);
                if (!results.IsEmpty) return new TextSpan(x, line, x + results.Length, line);
            }

            // -- nothing was found
            return TextSpan.Empty;
        }

        /// <summary>
        /// Searches in lines all matches with a pattern.
        /// </summary>
        /// <returns>A vector of TextSpanN objects, that specify positions of a found matches.</returns>
        public IList<TextSpan> FindAll()
        {
            IList<TextSpan> textSpans = new List<TextSpan>();
            TextSpan textSpan;
            do
            {
                textSpan = this.Find();
                if (textSpan.IsEmpty) break;
                textSpans.Add(textSpan);
            }
            while (true);

            return textSpans;
        }

        /// <summary>
        /// Performs the replace for a single match at the specified TextSpanN.
        /// </summary>
        /// <param name="span">TextSpanN structure, defining location to perform replacing</param>
        /// <returns>Replaced text in modified line.</returns>
        public string Replace(TextSpan span)
        {
            string withstring = this.ReplaceWith;
            string lineText = this.Lines.Replace(withstring, span);

            // For a forward search, moving the position by the length difference makes the next search
            // resume after the replacement text, e.g. replacing "ab" with "xyz" moves it by +1.
            if (!_backward) _curPos.X += withstring.Length - this.LastMatch.Length;

            return lineText;
        }


        #region Private FindTextByLinesEngine member functions

        /// <summary>
        /// Reports, whether the end of the text (or its beginning for a backward
        /// search) has been reached, i.e. there is no more text to search.
        /// </summary>
        /// <returns></returns>
        private bool _isTextOver()
        {
            if (_backward)
                return _curPos.Y < 0 || (_curPos.Y == 0 && _curPos.X <= 0);
            else
            {
                Point end = Lines.End;
                // A forward search is over once the position passes Lines.End, which a line
                // provider moves forward as it reads.
                return _curPos.Y > end.Y || (_curPos.Y == end.Y && _curPos.X >= end.X);
            }
        }

        /// <summary>
        /// Returns, whether the search is over. When search is cycled and the
        /// end of text is reached, continues from the other end until _start is reached again.
        /// </summary>
        /// <returns>True, if the search is over, False overwise.</returns>
        private bool _NeedMoreLines()
        {
            if (_cycled)
            {
                if (_cycledback)
                {
                    // After wrapping, the search stops when it comes back to _start, so no text is
                    // scanned twice.
                    if (_backward)
                        return _curPos.Y < _start.Y
                               || (_curPos.Y == _start.Y && _curPos.X <= _start.X);
                    return _curPos.Y > _start.Y
                           || (_curPos.Y == _start.Y && _curPos.X >= _start.X);
                }

                // -- the end of text is reached, so continue from the other end
                _cycledback = _isTextOver();
                if (_cycledback)
                {
                    // The wrap jumps to the opposite end of the text, and the recursion checks at
                    // once whether _start has already been passed.
                    _curPos = _backward ? Lines.End : Lines.Start;
                    return _NeedMoreLines();
                }
                return false;
            }

            return _isTextOver();
        }
        
        /// <summary>
        /// Gets segment of a line 
        /// </summary>
        /// <returns>Segment of line</returns>
        private string _GetSegment()
        {
            int x = _curPos.X;
            int y = _curPos.Y;
            string line = Lines[y];

            int startX;
            int segmentLen;

            if (_backward)
            {
                // A backward segment covers the text from the line start up to the current column,
                // excluding that column.
                startX = (y == Lines.Start.Y) ? Lines.Start.X : 0;
                segmentLen = Math.Max(Math.Min(x, line.Length) - startX, 0);
            }
            else
            {
                startX = Math.Min(x, line.Length);
                // On the last line a forward segment is clipped to End.X; Math.Max guards against
                // a negative length.
                segmentLen = (y == Lines.End.Y)
                                 ? Math.Max((Math.Min(Lines.End.X, line.Length) - startX), 0)
                                 : line.Length - startX;
            }
            
            return line.Substring(startX, segmentLen);
        }

        /// <summary>
        /// Creates core matcher depending on the operation direction
        /// </summary>
        /// <param name="forwardOnly">True, if search is forward only</param>
        /// <returns>Corresponding core matcher</returns>
        private PmBase _CreateMatcher(bool forwardOnly)
        {
            if (this.Parameters.PatternType == FindReplacePattern.Simple)
                return new PlainTextMatcher(Parameters, forwardOnly);
            else
                return new RegexMatcher(Parameters, forwardOnly);
        }

        /// <summary>
        /// Calculates new current position on a given base values.
        /// If index is less then zero, then the search wasn't successful, so performs
        /// transition to a new segment. Overwise we have found something.
        /// </summary>
        /// <param name="index">Beginning of a found match. Set to next segment, if less than zero.</param>
        /// <param name="result">Length of the found substring.</param>
        /// <returns>New current position.</returns>
        private Point _EvaluateNewPosition( ref int index, TextFindResult result)
        {
            int x = _curPos.X;
            int y = _curPos.Y;

            // -- if index of a match is < 0, it means that there were no matches
            //    in current segment, so we get to a new segment:
            //    for backward search it is a previous line, for a forward -- a new one,
            //    but still we need to specify the starting position in that segment,
            //    that depends on direction of the search, too.
            if (index < 0)
            {
                // Moving backward continues from the end of the previous line; for line 0 the
                // column becomes 0 and y becomes -1, which ends the search.
                x = _backward ? (y -1 >= 0 ? Lines[y - 1].Length : 0) : 0;
                y = _backward ? y - 1 : y + 1;
            }
            // -- otherwise something has been found
            else
            {
                // Results are segment-relative; a backward segment begins at column 0, or at
                // Start.X on the start line.
                if (!_backward) index += x;
                else if (y == Lines.Start.Y) index += Lines.Start.X;
                // A backward search continues from the start of the match, a forward one from just
                // after it.
                x = _backward ? index : index + result.Length;
            }

            return new Point(x, y);
        }
        #endregion
    }
}
