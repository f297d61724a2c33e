using System;
using Devart.Shell.Common.FindReplace.Engines;

namespace Devart.Shell.Common.PatternMatching
{
    class PlainTextMatcher : PmBase
    {
        #region Match data
        protected IFindReplaceParameters _parameters;
        protected string _cache;
        protected int[] _prefixes;
        protected bool _caseSensitive;
        protected bool _wholewords;
        protected bool _notForward;
        #endregion

        #region Match operation data
        protected int _foundOffset;
        protected string _text;
        private int _patternLength { get; set; }
        #endregion

        public PlainTextMatcher(IFindReplaceParameters parameters, bool forwardOnly)
        {
            _parameters = parameters;
            // This flag is set when CaseSensitive is not requested, and it then makes both the
            // pattern and the text lowercase.
            _caseSensitive = ((parameters.Options & FindReplaceOptions.CaseSensitive) == 0);
            _wholewords = ((parameters.Options & FindReplaceOptions.WholeWordsOnly) != 0);
            _notForward = (!forwardOnly) && ((parameters.Options & FindReplaceOptions.Backward) != 0);

            _MakeCache();
            _CreatePrefixTable();
        }


        /// <summary>
        /// Prepares the matching pattern and its length.
        /// </summary>
        private void _MakeCache()
        {
            // -- Prepare cached data
            _cache = _parameters.Pattern;
            // The original pattern length is stored before lowering, because match and replace
            // lengths depend on it.
            _patternLength = _cache.Length;

            if (_caseSensitive) _cache = _cache.ToLower(ServiceManager.OriginalCulture);
            // A backward scan reads the text from right to left, so the pattern is reversed to
            // compare character by character in that order.
            if (_notForward)
            {
                // -- for backward search reverses pattern
                char[] chars = _cache.ToCharArray();
                Array.Reverse(chars);
                _cache = new string(chars);
            }
        }

        public override string GetMatchedString()
        {
            if (_text == null || _foundOffset == -1)
                return null;
            return _text.Substring(_foundOffset, _patternLength);
        }

        public override string GetReplaceString()
        {
            return _parameters.ReplacePattern;
        }

        /* Plain text representation of Knuth-Morris-Pratt algorithm implementation.
         * Builds table of prefixes that are matched somewhere in the pattern.
         * For a backward search the table is built on the reversed pattern. */

        public override TextFindResult Find(string text)
        {
            // A backward scan starts at the last character of the text.
            return Find(text, (_notForward) ? text.Length - 1 : 0);
        }

        public override TextFindResult Find(string text, int startat)
        {
            _text = text;
            _foundOffset = (_notForward) ? _FindIndexBackward(startat) : _FindIndexForward(startat);
            return new TextFindResult(_foundOffset, _patternLength);
        }

        private bool _CharMatches(int patroffset, char c)
        {
            if (_caseSensitive) c = Char.ToLower(c, ServiceManager.OriginalCulture);
            return _cache[patroffset] == c;
        }
        
        /// <summary>
        /// Forms table of prefixes that may be matched.
        /// See Knuth-Morris-Pratt algorithm for more details.
        /// </summary>
        private void _CreatePrefixTable()
        {
            // -- the table is manufactuted as usual.
            _prefixes = new int[_patternLength];

            int i = 2, j = 0;
            // The table has a slot for every pattern position; -1 at index 0 makes _Shift move
            // forward by one character.
            _prefixes[0] = -1;
            
            // -- for a pattern with length < 2 symbols
            //    the matching prefix is obliviously 0
            if (_patternLength == 1) return;

            _prefixes[1] = 0;
            while (i < _cache.Length)
            {
                // The pattern characters being compared are already lowercase, so _CharMatches
                // lowering them again changes nothing.
                if (_CharMatches(i - 1, _cache[j]))
                    _prefixes[i++] = ++j;
                else if (j > 0)
                    j = _prefixes[j];
                else
                    _prefixes[i++] = 0;
            }
        }

        /// <summary>
        /// Scans the text in forward direction, looking for a match with
        /// the precalculated prefix table.
        /// </summary>
        /// <param name="start">Offset to start search at.</param>
        /// <returns>Index of a match in the text. If match not found, -1 returned.</returns>
        private int _FindIndexForward(int start)
        {
            int i = start;
            int j = 0;

            while (i + j < _text.Length)
            {
                if (_CharMatches(j, _text[i + j]))
                {
                    // -- pattern matched fully?
                    if (j == _patternLength - 1)
                    {
                        if (_CheckWholeWord(i))
                            return i;
                        // A full match rejected by the whole-word check shifts the scan as a
                        // mismatch would, so later matches are still found.
                        i = _Shift(true, i, ref j);
                    }
                    else
                        ++j;
                }
                else
                    i = _Shift(true, i, ref j);
            }

            return -1;
        }

        /// <summary>
        /// Scans the text backward, looking for a match with
        /// the precalculated prefix table.
        /// </summary>
        /// <param name="start">Offset to start search at.</param>
        /// <returns>Index of a match in the text. If match not found, -1 returned.</returns>
        private int _FindIndexBackward(int start)
        {
            int i = start;
            int j = 0;

            while (i - j >= 0)
            {
                if (_CharMatches(j, _text[i - j]))
                {
                    // In a backward scan, i is the last character of the candidate, so the match
                    // begins patternLength - 1 characters earlier.
                    int res = i - _patternLength + 1;

                    // -- pattern matched fully?
                    if (j == _cache.Length - 1)
                    {
                        if (_CheckWholeWord(res))
                            return res;
                        i = _Shift(false, i, ref j);
                    }
                    else
                        ++j;
                }
                else
                    i = _Shift(false, i, ref j);
            }

            return -1;
        }


        private bool _IsDelimiter(char c)
        {
            // The underscore is treated as part of a word, so "a_b" is not split at '_'.
            return Char.IsWhiteSpace(c) || (c != '_' && Char.IsPunctuation(c))
                   || Char.IsSeparator(c) || Char.IsSymbol(c);
        }

        /// <summary>
        /// Checks whether the segment between <i>idx</i> and 
        /// <i>idx + pattern length</i> locates between words.
        /// </summary>
        /// <param name="idx">Beginning of the checked segment</param>
        /// <returns>True if located between words, False overwise</returns>
        private bool _CheckWholeWord(int idx)
        {
            if (!_wholewords) return true;
            
            bool condition = (idx == 0 || _IsDelimiter(_text[idx - 1]));
            if (condition)
            {
                int next = idx + this._patternLength;
                // A match that ends at the end of the text counts as ending on a word boundary.
                condition = (next >= _text.Length
                             || _IsDelimiter(_text[next]));
            }

            return condition;
        }

        /// <summary>
        /// Performs a scanner shift on the nearest matched prefix.
        /// </summary>
        /// <param name="forward">Scanning direction, true means forward</param>
        /// <param name="from">Current position in scanning</param>
        /// <param name="idx">Position in pattern</param>
        /// <returns>New position in the text to resume from.</returns>
        private int _Shift(bool forward, int from, ref int idx)
        {
            from = forward
                       ? from + idx - _prefixes[idx]
                       : from - idx + _prefixes[idx];

            idx = (_prefixes[idx] > -1)
                      ? _prefixes[idx]
                      : 0;
            
            // -- and continuing matching the substring       
            return from;
        }
    }
}
