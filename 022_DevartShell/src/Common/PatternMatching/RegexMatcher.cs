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
        private Match _currentMatch;
        private bool _notForward;
        #endregion

        public RegexMatcher(IFindReplaceParameters parameters, bool forwardOnly)
        {
            _parameters = parameters;
            _notForward = (!forwardOnly) && ((parameters.Options & FindReplaceOptions.Backward) != 0);
            _CompilePattern(_notForward);
        }

        public override string GetMatchedString()
        {
            return (_currentMatch == null || !_currentMatch.Success)
                       ? null
                       : _currentMatch.Value;
        }

        public override string GetReplaceString()
        {
            return (_currentMatch == null || !_currentMatch.Success)
                       ? string.Empty
                       : _currentMatch.Result(_parameters.ReplacePattern);
        }

        public override TextFindResult Find(string text)
        {
            return Find(text, (_notForward) ? text.Length - 1 : 0);
        }
        
        public override TextFindResult Find(string text, int startat)
        {
            // An empty line or a pattern that failed to compile produces no match rather than an
            // exception.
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
                    // The whole-word wrapping applies only to Regex patterns; Wildcard and String
                    // patterns are not wrapped.
                    rawPattern = PatternBuilder.MakeRegexPattern(rawPattern, out tmp);
                    if ((options & (FindReplaceOptions.WholeWordsOnly)) != 0) rawPattern = PatternBuilder.EncloseByWholeWord(rawPattern);
                    break;
                
                case FindReplacePattern.Wildcard:
                    rawPattern = MiscUtils.ConvertWildCardToRegexp(rawPattern, false);
                    break;
            }

            RegexOptions regOptions = RegexOptions.Multiline;
            if ((options & FindReplaceOptions.CaseSensitive) == 0) regOptions |= RegexOptions.IgnoreCase;
            // RightToLeft is added only when the backward flag passed in is false while Backward
            // is set.
            if (!backward && (options & FindReplaceOptions.Backward) != 0) regOptions |= RegexOptions.RightToLeft;

            try
            {
                // An invalid pattern leaves _regex null, so Find returns Empty and the error is
                // not shown.
                _regex = new Regex(rawPattern, regOptions);
            }
            catch (System.ArgumentException)
            {
            }
        }

    }
}
