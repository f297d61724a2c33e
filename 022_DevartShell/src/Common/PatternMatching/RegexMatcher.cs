/*
 * Compiles the search parameters once into a Regex and runs it over text, keeping the last Match
 * so the matched and replacement strings refer to the most recent Find. Regex patterns go through
 * PatternBuilder, wildcard patterns are converted to regex syntax, and other pattern types are
 * used as given; whole-word wrapping, Multiline, IgnoreCase when CaseSensitive is not set, and
 * RightToLeft for a backward search are then applied.
 */
using System.Text.RegularExpressions;
using Devart.Shell;
using Devart.Shell.Common.FindReplace.Engines;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Common.PatternMatching
{
    class RegexMatcher : PmBase
    {
        #region Match operation data
        protected IFindReplaceParameters _parameters;
        private Regex _regex;
        /// <summary>
        /// Null until the first Find; each Find that runs the regex replaces it.
        /// </summary>
        private Match _currentMatch;
        private bool _notForward;
        #endregion

        public RegexMatcher(IFindReplaceParameters parameters, bool forwardOnly)
        {
            _parameters = parameters;
            // Backward search only when the caller allows both directions and the Backward option
            // is set.
            _notForward = (!forwardOnly) && ((parameters.Options & FindReplaceOptions.Backward) != 0);
            _CompilePattern(_notForward);
        }

        public override string GetMatchedString()
        {
            return (_currentMatch == null || !_currentMatch.Success)
                       ? null
                       : _currentMatch.Value;
        }

        /// <summary>
        /// Match.Result expands substitutions such as $1 in ReplacePattern against the last match;
        /// with no successful match the result is an empty string.
        /// </summary>
        public override string GetReplaceString()
        {
            return (_currentMatch == null || !_currentMatch.Success)
                       ? string.Empty
                       : _currentMatch.Result(_parameters.ReplacePattern);
        }

        public override TextFindResult Find(string text)
        {
            // A right-to-left regex matches only before its start, so a backward search starts at the text end.
            return Find(text, (_notForward) ? text.Length : 0);
        }
        
        public override TextFindResult Find(string text, int startat)
        {
            // A pattern that failed to compile, or null or empty text, yields Empty without
            // running the regex and leaves the previous match in place.
            if (_regex == null || string.IsNullOrEmpty(text))
                return TextFindResult.Empty;

            _currentMatch = _regex.Match(text, startat);
            return !_currentMatch.Success 
                        ? TextFindResult.Empty
                        : new TextFindResult(_currentMatch.Index, _currentMatch.Length);
        }

        private void _CompilePattern(bool backward)
        {
            string rawPattern = _parameters.Pattern;
            FindReplaceOptions options = _parameters.Options;
            int tmp;

            switch (_parameters.PatternType)
            {
                case FindReplacePattern.Regex:
                    // The whole-word wrapping applies to every pattern type.
                    rawPattern = PatternBuilder.MakeRegexPattern(rawPattern, out tmp);
                    break;
                
                case FindReplacePattern.Wildcard:
                    rawPattern = MiscUtils.ConvertWildCardToRegexp(rawPattern, false);
                    break;
            }
            if ((options & (FindReplaceOptions.WholeWordsOnly)) != 0) rawPattern = PatternBuilder.EncloseByWholeWord(rawPattern);

            RegexOptions regOptions = RegexOptions.Multiline;
            if ((options & FindReplaceOptions.CaseSensitive) == 0) regOptions |= RegexOptions.IgnoreCase;
            // RightToLeft is added only when the backward flag passed in is true.
            if (backward) regOptions |= RegexOptions.RightToLeft;

            try
            {
                // An invalid pattern throws ArgumentException, which is swallowed, leaving _regex
                // null so every Find returns Empty.
                _regex = new Regex(rawPattern, regOptions);
            }
            catch (System.ArgumentException)
            {
            }
        }

    }
}
