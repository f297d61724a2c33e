/*
 * Each member is its own bit of a 64-bit value, so options combine with bitwise OR and one is
 * tested with a bitwise AND or HasFlag. The long base type leaves room for members past bit 31.
 */
using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// How ISchemaObjectNameConverter validates, quotes and compares a name (parts 003-011, 016, 020, 021): a flag per
  /// member its callers name (copies from several versions name some options more than one way; each name is its own
  /// flag, which the converter reads).
  /// </summary>
  [Flags]
  public enum ValidateOptions : long
  {
    /// <summary>
    /// This is zero, so HasFlag with it is true for any value; test for no options by comparing
    /// with it directly.
    /// </summary>
    NoneValidateOption = 0,
    Quote = 1L << 0,
    Column = 1L << 1,
    AddBrackets = 1L << 2,
    RemoveDelimiters = 1L << 3,
    QuoteIdentifier = 1L << 4,
    IgnoreCase = 1L << 5,
    QuoteObjectNameParts = 1L << 6,
    UseAlways = 1L << 7,
    QuotePlusDefaults = 1L << 8,
    AllowReservedWords = 1L << 9,
    AppendZeroToFinish = 1L << 10,
    Concat = 1L << 11,
    ExcludeInvalidPrefix = 1L << 12,
    NotDecorateBracket = 1L << 13,
    Spaces = 1L << 14,
    Reservation = 1L << 15,
    IgnoreExistedWords = 1L << 16,
    IgnoreLetterCase = 1L << 17,
    IgnoreSpecialSymbolsNotLettersEtc = 1L << 18,
    KeepIdentifierCaseSensitiveMark = 1L << 19,
    KeepValidIdentifier = 1L << 20,
    Default = 1L << 21,
    CuttQuotes = 1L << 22,
    EscapeIncorrectChars = 1L << 23,
    AddQuotesIfNeeded = 1L << 24,
    ValidKeywords = 1L << 25,
    ValidCharacters = 1L << 26,
    CorrectReservedWord = 1L << 27,
    EscapeIfInvalid = 1L << 28,
    AllowDuplicates = 1L << 29,
    EmptyForDefaultSchemeDbo = 1L << 30,
    /// <summary>
    /// From this bit on, the values exceed Int32's positive range and fit only because the base
    /// type is long.
    /// </summary>
    SchemaQualified = 1L << 31,
    QuoteIfNeeded = 1L << 32,
    RemoveInvalidChars = 1L << 33,
    HandleWhitespaces = 1L << 34,
    RestrictedKeywords = 1L << 35,
    UnquoteIdentifier = 1L << 36,
    SmartUpperCase = 1L << 37,
    EnableDatabaseOptions = 1L << 38,
    AllowCommonWords = 1L << 39,
    AllowEmpty = 1L << 40,
    AllowKeywords = 1L << 41,
    CaseInsensitiveAndIgnoreSchema = 1L << 42,
    Database = 1L << 43,
    ValidateLength = 1L << 44,
    AutoQuoteReserved = 1L << 45,
    Trim = 1L << 46,
    IgnoreFullName = 1L << 47,
    ThrowOnlySpecificException = 1L << 48,
    AutoFix = 1L << 49,
    Quoted = 1L << 50,
    AlwaysQuote = 1L << 51,
    Unquote = 1L << 52,
    OutputParameters = 1L << 53,
    OutputForDisplay = 1L << 54,
    /// <summary>
    /// This sets bits 0 through 54, one for each member above: 2^55 - 1 = 36028797018963967.
    /// ValidateAll has the same value, so the two names compare equal, and ToString may print
    /// either name.
    /// </summary>
    All = (1L << 55) - 1,
    ValidateAll = All
  }
}
