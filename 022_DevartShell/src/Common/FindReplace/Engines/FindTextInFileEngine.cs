using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Devart.Shell.Common.FindReplace.Providers;
using Devart.Shell.Common.Utils;


namespace Devart.Shell.Common.FindReplace.Engines
{
    /// <summary>
    /// Searches a file on disk a line at a time through a TextByLinesProvider, and can also write a
    /// copy with replacements applied to a temporary file.
    /// </summary>
    public class FindTextInFileEngine : IDisposable
    {
        private ISearchable _sourceFile;
        private IFindReplaceParameters _parameters;
        private TextByLinesProvider _provider;
        private FindTextByLinesEngine _engine;


        /// <summary>
        /// Initializes the instance with base data for searching.
        /// </summary>
        /// <param name="target">Source file</param>
        /// <param name="parameters">Search settings</param>
        public FindTextInFileEngine(ISearchable target, IFindReplaceParameters parameters)
        {
            _sourceFile = target;
            _parameters = parameters;
        }

        #region IDisposable member
        
        /// <summary>
        /// Clean used resources
        /// </summary>
        public void Dispose()
        {
            _CloseSource();
        }
        #endregion


        #region Public member functions

        /// <summary>
        /// Searches text in file
        /// </summary>
        /// <returns>true, if found something, false overwise</returns>
        public TextSpan Find()
        {
            // The provider and engine are created on the first call and kept, so each later Find
            // continues from the previous match.
            if (_engine == null)
            {
                _CloseSource();
                _provider = _OpenSource();
                _engine = new FindTextByLinesEngine(_provider, _parameters);
            }

            return _engine.Find();
        }

        /// <summary>
        /// Searches all matches of text in a file.
        /// </summary>
        /// <param name="results">Result set to add matches to</param>
        /// <returns>true, if found something, false overwise</returns>
        public bool FindAll(ISearchResultSet results)
        {
            bool something = false;
            using (var provider = _OpenSource())
            {
                var engine = new FindTextByLinesEngine(provider, _parameters);

                while (true)
                {
                    TextSpan textSpan = engine.Find();
                    
                    // -- ... nothing found...
                    if (textSpan.IsEmpty) break;

                    // -- we have something in results, so set this as a result!
                    results.Add(new SearchResult(_sourceFile, textSpan, provider[textSpan.Top]));

                    // The search is cut off with an exception once the result set holds 100000
                    // matches.
                    if (results.MatchesCount >= 100000)
                    {
                        throw new LimitExceededException();
                    }

                    something = true;
                }
            }
            return something;
        }

        /// <summary>
        /// Performs replacing of matches with the Parameters.ReplacePattern.
        /// </summary>
        /// <param name="results">Result set to add substitutions to.</param>
        /// <param name="tempFile">File where to store changed text</param>
        /// <returns>ITextSpan vector object either empty.</returns>
        public int ReplaceAll(ISearchResultSet results, string tempFile)
        {
            int res = 0;
            using (var provider = _OpenSource(tempFile))
            {
                var engine = new FindTextByLinesEngine(provider, _parameters);
                var matchingResults = new List<SearchResult>(1);
                int lastline = -1;

                // -- iterate through all matches on a line
                //    and gather SearchResult objects to use
                //    then for assigning line where the search was on.
                while (true)
                {
                    SearchResult lastresult;
                    // Each call both finds and replaces, so the provider's current line already
                    // contains the replacement text.
                    res += (lastresult = _PerformSingleReplace(engine, tempFile)) == null ? 0 : 1;
                    
                    // Results from the same line are kept together, so that each of them receives
                    // the line text after all its replacements.
                    if (lastresult != null && lastresult.TextSpan.Top == lastline)
                    {
                        foreach (var result in matchingResults)
                            result.MatchTextLine = lastresult.MatchTextLine;
                        matchingResults.Add(lastresult);
                    }
                    else
                    {
                        foreach (var result in matchingResults)
                            results.Add(result);
                        matchingResults.Clear();

                        if (lastresult == null) break;
                        
                        matchingResults.Add(lastresult);
                    }
                    // When lastresult is null the loop has already exited above, so this line only
                    // runs for a real result.
                    lastline = lastresult.TextSpan.Top;
                }
            }
            return res;
        }
        #endregion


        #region Private members

        /// <summary>
        /// Closes all resources.
        /// </summary>
        private void _CloseSource()
        {
            _provider?.Dispose();
        }

        /// <summary>
        /// Opens source to read from and optionally open file to write changed text into.
        /// </summary>
        /// <param name="tempFile">Output file</param>
        private TextByLinesProvider _OpenSource(string tempFile = null)
        {
            IEnumerator<string> sourceReader = null;
            Encoding encoding = Encoding.Default;
            StreamWriter targetWriter = null;

            try
            {
                string fileName = _sourceFile.Moniker;
                // The temporary file is written in the source file's encoding, so the rewritten
                // file keeps that encoding.
                encoding = FileUtils.GetFileEncoding(fileName);
                sourceReader = File.ReadLines(fileName, encoding)?.GetEnumerator();

                if (!string.IsNullOrEmpty(tempFile))
                {
                    targetWriter = new StreamWriter(tempFile, false, encoding);
                    targetWriter.AutoFlush = true;
                }
            }
            catch (IOException)
            {
                sourceReader?.Dispose();
                targetWriter?.Dispose();
                throw;
            }
            
            return new TextByLinesProvider(sourceReader, targetWriter);
        }

        /// <summary>
        /// Performs a single replace operation.
        /// </summary>
        /// <param name="lines">Object to replace match in</param>
        /// <param name="tempFile">Temp file name</param>
        /// <returns>Search Result object</returns>
        private SearchResult _PerformSingleReplace(FindTextByLinesEngine lines, string tempFile)
        {
            TextSpan found = lines.Find();
            SearchResult result = (found.IsEmpty)
                                      ? null
                                      : new SearchResult(_sourceFile, found,
                                                         lines.Replace(found));
            // The temporary file name is attached only when KeepOpen is set.
            if (result != null && (_parameters.Options & FindReplaceOptions.KeepOpen) != 0) result.TempFileName = tempFile;
            return result;
        }
        #endregion
    }
}
