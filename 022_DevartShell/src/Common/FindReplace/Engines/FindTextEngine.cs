using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Common.PatternMatching;

namespace Devart.Shell.Common.FindReplace.Engines
{
    /// <summary>
    /// Implements basic functions to look up for a string match in a given text.
    /// </summary>
    public class FindTextEngine
    {
        private PmBase _patternMatcher;
        private string _text;
        private IFindReplaceParameters _parameters;

        /// <summary>
        /// Initializes the instance with source text and a set of search settings.
        /// </summary>
        /// <param name="text">The text to search in.</param>
        /// <param name="parameters">The parameters that describes the search.</param>
        public FindTextEngine(string text, IFindReplaceParameters parameters)
        {
            this.Parameters = parameters;
            this.Text = text;
            
            // The matcher is built once from the parameters, so changing Parameters after
            // construction does not affect matching.
            this._patternMatcher = this._CreateMatcher();
        }

        /// <summary>
        /// Gets or sets source text to look up in.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
 
        /// <summary>
        /// Gets or sets parameters that describes how to look up.
        /// </summary>
        public IFindReplaceParameters Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }


        #region Public FindTextEngine member functions

        /// <summary>
        /// Searches for a first match of <i>Parameters.Pattern</i> in the <i>Text</i>.
        /// </summary>
        /// <returns>An instance of the TextFindResult class that contains index
        /// and length of a matching substring. If there is no match, both values
        /// are equal to -1.</returns>
        public TextFindResult Find()
        {
            // Searching always starts at offset 0, so repeated calls return the same first match.
            return this._patternMatcher.Find(this.Text, 0);
        }

        /// <summary>
        /// Searches for all matches of <i>Parameters.Pattern</i> in the <i>Text</i>.
        /// </summary>
        /// <returns>A list of TextFindResult objects that contain indecies and
        /// lengths of the matches. If there is no match, the list is empty.</returns>
        public IList<TextFindResult> FindAll()
        {
            IList<TextFindResult> resultCol = new List<TextFindResult>();
            int curPos = 0;
            TextFindResult result;

            do
            {
                result = this._patternMatcher.Find(this.Text, curPos);
                // A zero-length match ends the loop, because advancing by its length would leave
                // curPos unchanged and loop forever.
                if (result.IsEmpty || result.Length == 0) break;
                
                resultCol.Add(result);
                // Matches do not overlap: the next search resumes right after the previous match,
                // e.g. index 4 and length 3 resume at 7.
                curPos = result.Index + result.Length;
            }
            while (true);
            
            return resultCol;
        }
        #endregion

        #region Private FindTextEngine member functions

        private PmBase _CreateMatcher()
        {
            // Both matchers are created forward-only here, so a Backward option has no effect on
            // this engine.
            if (this.Parameters.PatternType == FindReplacePattern.Simple)
                return new PlainTextMatcher(Parameters, true);
            else
                return new RegexMatcher(Parameters, true);
        }
        #endregion
    }
}
