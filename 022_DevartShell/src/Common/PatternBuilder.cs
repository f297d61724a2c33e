/*
 * Translates a search syntax with tokens such as "<", ">", "{...}", ":i" and "\n" into .NET
 * regular expression text. It also rewrites replacement text so that "\1" to "\9" refer to tagged
 * groups, and wraps alternatives in word boundaries for whole-word search. Token ids are indexes
 * into strings, which holds each token's text as the user types it; sequences maps the ids that
 * GetPatternSeqIndex recognises to their regex output. MakeRegexPattern walks the input once and
 * copies unrecognised characters unchanged. The tag count it returns is the bound
 * MakeReplacePattern checks back-references against.
 */
namespace Devart.Shell.Common
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Text;
  using Devart.Shell.Resources;

  /// <summary>
  /// Contain methods for operation with search and replace pattern.
  /// </summary>
  public static class PatternBuilder
  {
    public const int ComplexCharacterFlag = 0x8000;
    /// <summary>
    /// The values from here on are token ids and must match the positions in strings, since the
    /// code reads strings[id] and sequences[id] with them.
    /// </summary>
    public const int AnyCharacterWildcard = 0;
    public const int AnySingleCharacterRegex = 1;
    public const int AnySingleCharacterWildcard = 2;
    public const int AnySingleDigit = 3;
    public const int BeginningOfLine = 4;
    public const int BeginningOfWord = 5;
    public const int CloseSequence = 6;
    public const int CloseSet = 7;
    public const int CloseTag = 8;
    public const int EndOfLine = 9;
    public const int EndOfWord = 10;
    public const int ESC = 11;
    public const int Identifier = 12;
    public const int Integer = 13;
    public const int LineBreak = 14;
    public const int OneOrMoreRegex = 15;
    public const int OpenInSet = 16;
    public const int OpenNotInSetRegex = 17;
    public const int OpenNotInSetWildcard = 18;
    public const int OpenSequence = 19;
    public const int OpenTag = 20;
    public const int Or = 21;
    public const int QuotedString = 22;
    public const int SpaceOrTab = 23;
    public const int ZeroOrMoreRegex = 24;

    /// <summary>
    /// Regex output for each token GetPatternSeqIndex can return; filled once by the static
    /// constructor and read by MakeRegexPattern and EncloseString.
    /// </summary>
    private static Dictionary<int, string> sequences;
    /// <summary>
    /// Token text in the search syntax, indexed by token id. "*" appears twice, at
    /// AnyCharacterWildcard and ZeroOrMoreRegex. Only entries GetPatternSeqIndex tests are
    /// converted; others such as "^", "[" and "+" pass through as literal output characters and
    /// keep their regex meaning.
    /// </summary>
    private static string[] strings = new[]
    {
      "*",        //    0 AnyCharacterWildcard
      ".",        //    1 AnySingleCharacterRegex
      "?",        //    2 AnySingleCharacterWildcard
      "#",        //    3 AnySingleDigit
      "^",        //    4 BeginningOfLine
      "<",        //    5 BeginningOfWord
      ")",        //    6 CloseSequence
      "]",        //    7 CloseSet
      "}",        //    8 CloseTag
      "$",        //    9 EndOfLine
      ">",        //   10 EndOfWord
      "\\",       //   11 ESC
      ":i",       //   12 Identifier
      ":z",       //   13 Integer
      "\\n",      //   14 LineBreak
      "+",        //   15 OneOrMoreRegex
      "[",        //   16 OpenInSet
      "[^",       //   17 OpenNotInSetRegex
      "[!",       //   18 OpenNotInSetWildcard
      "(",        //   19 OpenSequence
      "{",        //   20 OpenTag
      "|",        //   21 Or
      ":q",       //   22 QuotedString
      ":b",       //   23 SpaceOrTab
      "*",        //   24 ZeroOrMoreRegex
    };
    /// <summary>
    /// Letters that are copied without their backslash, so "\d" in the input yields a literal "d"
    /// rather than the regex digit class.
    /// </summary>
    private static string escapeChars = "bpPwWsSdD";

    /// <summary>
    /// Only tokens that GetPatternSeqIndex can return need an entry here. OpenTag, CloseTag and
    /// OpenSequence are handled directly in the switch.
    /// </summary>
    static PatternBuilder()
    {
      sequences = new Dictionary<int, string>();

      sequences.Add(BeginningOfWord, @"\b");
      // Matches CRLF, a lone LF or the end of input, inside a non-capturing group so it adds no
      // numbered group.
      sequences.Add(EndOfLine, @"(?:\r\n|\n|$)");
      sequences.Add(EndOfWord, @"\b");
      // A typed "\n" becomes CRLF, so it matches only CRLF line breaks.
      sequences.Add(LineBreak, @"\r\n");
      sequences.Add(Identifier, @"[a-zA-Z_$][a-zA-Z0-9_$]*");
      // A double- or single-quoted run with no embedded quote of the same kind.
      sequences.Add(QuotedString, @"(?:""[^""]*""|'[^']*')");
      sequences.Add(SpaceOrTab, @"(?:\x20|\t)");
      sequences.Add(Integer, @"[0-9]+");
      // A single backslash; its length of 1 is what MakeRegexPattern adds to reach the escaped
      // character.
      sequences.Add(ESC, @"\");
    }

    /// <summary>
    /// Creates templates for search and replace expressions.
    /// </summary>
    public static string[] RegexStrings
    {
      // Returns the shared array itself, so a caller that writes into it changes token text for
      // every later conversion.
      get { return strings; }
    }

    /// <summary>
    /// Encloses the specified string by boundary signs.
    /// </summary>
    /// <param name="expression">The string to enclose.</param>
    public static string EncloseByWholeWord(string expression)
    {
      // Splits at each "|" outside parentheses and wraps every alternative with EncloseString.
      // Example: "foo|bar" gives "\bfoo\b|\bbar\b", while "(a|b)c" stays one alternative and gives
      // "\b(a|b)c\b".
      string ret = string.Empty;
      int braceCount = 0, i = 0;

      for (int j = 0; j < expression.Length; j++)
      {
        char c = expression[j];
        // Only parentheses change the depth; a backslash skips the next character, so "\|" and
        // "\(" neither split nor count.
        if (c == '(')
          braceCount++;
        else if (c == ')')
          braceCount--;
        else if (c == '\\')
          j++;
        else if (c == '|')
        {
          if (braceCount == 0)
          {
            if (ret.Length > 0)
              ret += strings[Or];
            ret += EncloseString(expression.Substring(i, j - i));
            i = j + 1;
            // A trailing top-level "|" gets an extra "|" appended for the empty last alternative:
            // "a|" gives "\ba\b|".
            if (i == expression.Length)
              ret += strings[Or];
          }
        }
      }

      // Adds the text after the last top-level "|", or the whole expression when it has none.
      if (i < expression.Length)
      {
        if (ret.Length > 0)
          ret += strings[Or];
        ret += EncloseString(expression.Substring(i, expression.Length - i));
      }
      return ret;
    }

    /// <summary>
    /// Makes a valid regular expression string from a regular expression interpretable search pattern.
    /// </summary>
    public static string MakeRegexPattern(string inputString, out int tagExpCount)
    {
      // tagExpCount counts "{" tags, each becoming a capturing group, while openBraceCount tracks
      // their nesting so an unmatched "{" or "}" is caught at the end.
      int regexStringIndex;
      int openBraceCount = 0;
      tagExpCount = 0;

      StringBuilder strBldr = new StringBuilder(string.Empty);

      // Example: "{:i} = :z" converts to "([a-zA-Z_$][a-zA-Z0-9_$]*) = [0-9]+" with tagExpCount 1.
      for (int i = 0; i < inputString.Length; i++)
      {
        // Convert the search characters into their corresponding RegEx characters...
        if ((regexStringIndex = GetPatternSeqIndex(inputString.Substring(i))) != -1)
        {
          switch (regexStringIndex)
          {
            case ESC:
              // If there's another character after the escape, then parse it for its
              // respective RegEx string...
              // The following are special regular expression characters that if
              // preceded by the escape character should be searched for as a literal.
              int escCharIndex = i + sequences[regexStringIndex].Length;
              // A backslash at the very end has nothing to escape and is dropped from the output.
              if (escCharIndex < inputString.Length)
              {
                if (escapeChars.IndexOf(inputString[escCharIndex]) >= 0)
                {
                  strBldr.Append(inputString[escCharIndex]);
                  i = escCharIndex;
                }
                else
                {
                  // Any other escaped character keeps its backslash, so "\." stays a literal dot
                  // and "\(" a literal parenthesis.
                  strBldr.Append(sequences[regexStringIndex] + inputString[escCharIndex].ToString());
                  i = escCharIndex;
                }
              }
              break;

            case BeginningOfWord:
              strBldr.Append(sequences[regexStringIndex]);
              // A "<" at the end of the input is followed by "\S", so the boundary must precede a
              // non-space character; "<" alone gives "\b\S".
              if (i + strings[regexStringIndex].Length == inputString.Length)
                strBldr.Append(@"\S");
              // Skips the rest of a multi-character token; the loop's own increment covers its
              // first character.
              i += (strings[regexStringIndex].Length - 1);
              break;

            case EndOfLine:
              strBldr.Append(sequences[regexStringIndex]);
              i += (strings[regexStringIndex].Length - 1);
              break;

            case EndOfWord:
              // A ">" at the very start gets "\S" before its boundary, mirroring the trailing "<"
              // case.
              if (i == 0)
                strBldr.Append(@"\S");
              strBldr.Append(sequences[regexStringIndex]);
              i += (strings[regexStringIndex].Length - 1);
              break;

            case OpenSequence:
              // A plain "(" becomes a non-capturing group so only "{" tags are numbered for
              // back-references.
              strBldr.Append(strings[OpenSequence] + "?:");
              i += (strings[regexStringIndex].Length - 1);
              break;

            // The braces do not advance i because each is a single character.
            case CloseTag:
              strBldr.Append(strings[CloseSequence]);
              openBraceCount--;
              break;

            case OpenTag:
              // Each "{" opens capturing group number tagExpCount, which a back-reference of that
              // number in the replacement text refers to.
              tagExpCount++;
              strBldr.Append(strings[OpenSequence]);
              openBraceCount++;
              break;

            default:
              strBldr.Append(sequences[regexStringIndex]);
              i += (strings[regexStringIndex].Length - 1);
              break;
          }
        }
        else
        {
          strBldr.Append(inputString[i]);
        }
      }

      // Rejects unbalanced tags, an empty result (including empty input) and more than nine tags,
      // matching the single digit MakeReplacePattern reads; the user sees an error and the caller
      // gets OperationCanceledException.
      if (openBraceCount != 0 || strBldr.Length <= 0 || tagExpCount > 9)
      {
        ServiceManager.Messages.ShowError(null, ErrorsRes.InvalidRegex);
        throw new OperationCanceledException();
      }

      return strBldr.ToString();
    }

    /// <summary>
    /// Makes a valid regular expression string to replace a regular expression interpretable search pattern.
    /// </summary>
    public static string MakeReplacePattern(string text, int tagExpCount)
    {
      // A backslash and one digit d become the .NET substitution "${d}" when d is at most
      // tagExpCount; otherwise the pair is dropped. Other text is copied. With tagExpCount 1,
      // "\1-\2" gives "${1}-", and "\0" gives "${0}", the whole match.
      StringBuilder maker = new StringBuilder(text.Length);
      for (int i = 0; i < text.Length; i++)
      {
        if (text[i] == '\\' && i + 1 < text.Length && char.IsDigit(text[i + 1]))
        {
          i = i + 1;
          int n = int.Parse(text[i].ToString(), CultureInfo.CurrentCulture);
          if (n <= tagExpCount)
            maker.Append(string.Format(CultureInfo.CurrentCulture, "${{{0}}}", text[i]));
        }
        else
        {
          maker.Append(text[i]);
        }
      }
      return maker.ToString();
    }

    /// <summary>
    /// Check the expression on existence a regex symbol.
    /// </summary>
    private static int GetPatternSeqIndex(string expression)
    {
      // Order matters: LineBreak "\n" is tested before ESC, so a backslash followed by "n" becomes
      // a line break, not an escaped letter. Returns -1 when no token starts the text;
      // MakeRegexPattern then copies one character.
      if (expression.StartsWith(strings[BeginningOfWord])) return BeginningOfWord;
      if (expression.StartsWith(strings[EndOfLine])) return EndOfLine;
      if (expression.StartsWith(strings[EndOfWord])) return EndOfWord;
      if (expression.StartsWith(strings[LineBreak])) return LineBreak;
      if (expression.StartsWith(strings[Identifier])) return Identifier;
      if (expression.StartsWith(strings[Integer])) return Integer;
      if (expression.StartsWith(strings[QuotedString])) return QuotedString;
      if (expression.StartsWith(strings[SpaceOrTab])) return SpaceOrTab;
      if (expression.StartsWith(strings[ESC])) return ESC;
      if (expression.StartsWith(strings[OpenSequence])) return OpenSequence;
      if (expression.StartsWith(strings[OpenTag])) return OpenTag;
      if (expression.StartsWith(strings[CloseTag])) return CloseTag;
      return -1;
    }

    /// <summary>
    /// Concat a string with boundary signs.
    /// </summary>
    private static string EncloseString(string a)
    {
      // Adds "\b" before the alternative unless it starts with "^", and after it unless it ends
      // with the converted end-of-line group. An empty alternative becomes "\b\b".
      string ret = string.Empty;
      if (!a.StartsWith(strings[BeginningOfLine]))
        ret = sequences[BeginningOfWord];
      ret += a;
      if (!a.EndsWith(sequences[EndOfLine]))
        ret += sequences[BeginningOfWord];
      return ret;
    }
  }
}
