/*
 * Opens help from an F1 keyword, a plain keyword or a URL, and resolves keywords to URLs. It
 * accepts keyword maps as a Hashtable or a string dictionary for web keywords, and creates empty
 * help contexts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("CB6E40A5-0BC8-479E-A45F-7BB9C327C6BA")]
    public interface IHelpService : IService
    {
        void AddKeywordMap(Hashtable keywordTable);
        void AddWebKeywordMap(Dictionary<string, string> keywords);
        void ShowHelpFromF1Keyword(string keyword);
        void ShowHelpFromKeyword(string keyword);
        void ShowHelpFromUrl(string url);
        string GetUrlFromKeyword(string keyword);
        IHelpContext CreateEmptyHelpContext();
    }
}
