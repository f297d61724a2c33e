/*
 * Groups unrelated static helpers used across the shell. They cover DES string encryption with a
 * fixed or caller-supplied key, hex conversion, high-resolution timing, clipboard wrappers that
 * swallow clipboard errors, and wildcard translation to regex and SQL LIKE patterns. They also
 * cover string shortening, escaping and line wrapping, opening links in the user's default
 * browser, image and icon conversion, process enumeration and registry-backed string resources.
 * The static constructor builds the shared DES transforms and calibrates the timer before any
 * member runs. StartTiming and FinishTiming share the timing fields and must be called as a pair.
 * Several helpers go through ServiceManager for windows, documents, help, services and features.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Devart.Common;
using Microsoft.Win32;

namespace Devart.Shell.Common.Utils {
  /// <summary>
  /// Provides a set of static methods.
  /// </summary>
  public static partial class MiscUtils {
    #region Cruptography
    //DES key and initial vector
    private static readonly byte[] LocalDesKey = new Byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 };
    private static readonly byte[] LocalDesIV = new Byte[8] { 8, 7, 6, 5, 4, 3, 2, 1 };

    //DES crypt tool
    private static readonly ICryptoTransform trasformEncoder;
    /// <summary>
    /// Both transforms are created once in the static constructor from the fixed key and IV and
    /// then reused by every call to the single-argument EncodeString and DecodeString.
    /// </summary>
    private static readonly ICryptoTransform trasformDecoder;

    /// <summary>
    /// Runs once, before the first access to any MiscUtils member, so even a plain hex call first
    /// builds the DES transforms and runs the timer calibration in InitializeTiming.
    /// </summary>
    static MiscUtils() {
      DESCryptoServiceProvider des = new DESCryptoServiceProvider();
      trasformEncoder = des.CreateEncryptor(LocalDesKey, LocalDesIV);
      trasformDecoder = des.CreateDecryptor(LocalDesKey, LocalDesIV);
      InitializeTiming();
    }

    /// <summary>
    /// True only for a 32-bit process on a 64-bit OS; a 32-bit process on a 32-bit OS gives false.
    /// </summary>
    public static bool IsX86Edition {
      get { return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess; }
    }

    /// <summary>
    /// Gets a string value of a file or folder size from bytes value.
    /// </summary>
    /// <param name="sizeInBytes">Size in bytes.</param>
    /// <param name="digits">Digits.</param>
    public static string GetSizeStringFromBytes(long sizeInBytes, int digits = 1) {
      // Thresholds are strict: exactly 1024 bytes prints "1024 B", while 1536 prints "1.5 KB" with
      // digits = 1. The number is formatted with the current culture's decimal separator. Example:
      // 3221225472 / 1073741824 = 3, so the result is "3 GB".
      if (sizeInBytes > 1073741824.0)
        return String.Format("{0} GB", Math.Round(sizeInBytes / 1073741824.0, digits));
      else if (sizeInBytes > 1048576.0)
        return String.Format("{0} MB", Math.Round(sizeInBytes / 1048576.0, digits));
      else if (sizeInBytes > 1024.0)
        return String.Format("{0} KB", Math.Round(sizeInBytes / 1024.0, digits));
      // Zero, negative values and anything up to 1024 inclusive are printed as raw bytes.
      return String.Format("{0} B", sizeInBytes);
    }

    /// <summary>
    /// Gets the moniker of the document shown in the window that holds the control.
    /// </summary>
    public static string GetMoniker(Control control) {
      // Returns null when the control is not hosted in a shell window.
      IWindow window = ServiceManager.Windows.GetWindowFromControl(control);
      if (window == null)
        return null;
      IDocumentWindow documentWindow = window as IDocumentWindow;
      // Tool windows, and document windows without a document, fall back to the window caption, so
      // callers can receive a caption instead of a moniker.
      if (documentWindow == null || documentWindow.Document == null)
        return window.Caption;
      return documentWindow.Document.Moniker;
    }

    /// <summary>
    /// Converts a string value into a byte array.
    /// </summary>
    /// <param name="value">String.</param>
    /// <returns>Byte array.</returns>
    public static byte[] EncodeString(String value, byte[] localDesKey, byte[] localDesIV) {
      // A new provider and encryptor are built per call. The key and IV must be sizes
      // DESCryptoServiceProvider accepts (8 bytes), otherwise CreateEncryptor throws to the
      // caller.
      ICryptoTransform trasform = (new DESCryptoServiceProvider()).CreateEncryptor(localDesKey, localDesIV);
      return PerformStringTransformation(value, trasform);
    }

    /// <summary>
    /// Converts a byte array into a string value.
    /// </summary>
    /// <param name="encodedString">Encoded string.</param>
    /// <returns>String.</returns>
    public static String DecodeString(byte[] encodedString, byte[] localDesKey, byte[] localDesIV) {
      // A wrong key or corrupt input does not throw here; the byte-array
      // PerformStringTransformation logs the error and returns an empty string.
      ICryptoTransform trasform = (new DESCryptoServiceProvider()).CreateDecryptor(localDesKey, localDesIV);
      return PerformStringTransformation(encodedString, trasform);
    }

    /// <summary>
    /// Converts a string value into a byte array.
    /// </summary>
    /// <param name="value">String.</param>
    /// <returns>Byte array.</returns>
    public static byte[] EncodeString(string value) {
      // Output can only be read back with DecodeString(byte[]), which uses the matching shared
      // decoder with the same fixed key and IV.
      return PerformStringTransformation(value, trasformEncoder);
    }

    /// <summary>
    /// Converts a string value into a byte array.
    /// </summary>
    /// <param name="encodedString">Encoded string.</param>
    /// <returns>String.</returns>
    public static string DecodeString(byte[] encodedString) {
      // Decodes with the shared decoder; failures come back as String.Empty rather than an
      // exception.
      return PerformStringTransformation(encodedString, trasformDecoder);
    }

    /// <summary>
    /// The text is taken as UTF-16 bytes, two per char, and padded by the transform to whole 8-byte
    /// DES blocks. For example, "ab" gives 4 bytes and one 8-byte block. A null source throws from
    /// Encoding.GetBytes, and nothing here catches it.
    /// </summary>
    private static byte[] PerformStringTransformation(string source, ICryptoTransform trasform) {
      byte[] inputDataArray = Encoding.Unicode.GetBytes(source);
      return trasform.TransformFinalBlock(inputDataArray, 0, inputDataArray.Length);
    }

    /// <summary>
    /// Any failure, including a null source, is logged and turned into String.Empty. That is the
    /// same result as decrypting an encrypted empty string, so callers cannot tell the two apart.
    /// </summary>
    private static String PerformStringTransformation(byte[] source, ICryptoTransform trasform) {
      try {
        byte[] resultedArray = trasform.TransformFinalBlock(source, 0, source.Length);
        return Encoding.Unicode.GetString(resultedArray);
      }
      catch (Exception e) {
        Tracer.WriteException(e);
        return String.Empty;
      }
    }

    #endregion

    /// <summary>
    /// Only HKCU Software\Clients\mail is checked. A missing key, or a key with no values (only
    /// subkeys), counts as no default client.
    /// </summary>
    public static bool IsDefaultEmailClientSet() {
      RegistryKey mailClients = Registry.CurrentUser.OpenSubKey(@"Software\Clients\mail\");
      return !(mailClients == null || mailClients.ValueCount < 1);
    }

    #region Hex

    /// <summary>
    /// The index of each char equals its nibble value. ToHex indexes into it, and FromHex looks
    /// chars up in it, so only uppercase 'A'-'F' are found there.
    /// </summary>
    private static readonly char[] HexChar = new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

    /// <summary>
    /// Public and mutable; changing it changes what IsHex and FromHex strip and what
    /// ToHexWithPrefix prepends.
    /// </summary>
    public static string HexPrefix = "0x";

    /// <summary>
    /// With the prefix, every following char must be a hex digit and spaces are rejected. Without
    /// the prefix, hex digits and spaces are both allowed. Examples: "0x1F" gives true, "0x1 F"
    /// false, "1F 2A" true, and "0x" alone true because the loop never runs. Odd digit counts are
    /// not rejected, and IsHexChar accepts lowercase a-f.
    /// </summary>
    public static bool IsHex(string hexString) {
      if (string.IsNullOrWhiteSpace(hexString))
        return false;

      int i = 0;
      bool mustBeHex = false;

      if (hexString.StartsWith(HexPrefix, StringComparison.OrdinalIgnoreCase)) {
        i = HexPrefix.Length;
        mustBeHex = true;
      }

      for (; i < hexString.Length; i++) {
        char c = hexString[i];
        if (!IsHexChar(c))
          if (mustBeHex || c != ' ')
            return false;
      }
      return true;
    }

    private static bool IsHexChar(char c) {
      return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
    }

    /// <summary>
    /// Digits are paired in order: the first of a pair becomes the high nibble of a new byte and
    /// the second is ORed into its low nibble. Spaces are skipped anywhere, even between the two
    /// nibbles of one byte. "0x1A 2" becomes {0x1A, 0x20}, because a trailing odd digit keeps a
    /// zero low nibble. Null or empty returns null, but whitespace-only input or a bare prefix
    /// returns an empty array. Any other char not found in HexChar throws ArgumentException.
    /// </summary>
    public static byte[] FromHex(string hexString) {
      if (string.IsNullOrEmpty(hexString))
        return null;

      hexString = hexString.Trim();
      if (hexString.StartsWith(HexPrefix, StringComparison.OrdinalIgnoreCase))
        hexString = hexString.Substring(HexPrefix.Length, hexString.Length - HexPrefix.Length);

      // Capacity is only a hint; spaces and an odd digit count change the real byte count.
      List<byte> bytes = new List<byte>(hexString.Length / 2);

      bool isFirst = true;
      for (int i = 0; i < hexString.Length; i++) {
        char c = hexString[i];
        if (c != ' ') {
          int indexOf = Array.IndexOf(HexChar, c);
          if (indexOf < 0)
            throw new ArgumentException("hexString contains incorrect symbols");

          if (isFirst) {
            bytes.Add((byte)((indexOf & 0x0F) << 4));
            isFirst = false;
          }
          else {
            bytes[bytes.Count - 1] = (byte)(bytes[bytes.Count - 1] | (indexOf & 0x0F));
            isFirst = true;
          }
        }
      }
      return bytes.ToArray();
    }

    /// <summary>
    /// An empty result stays empty, so an empty array never becomes a bare prefix.
    /// </summary>
    public static string ToHexWithPrefix(byte[] bytes) {
      string result = ToHex(bytes, false);
      if (!String.IsNullOrEmpty(result))
        return HexPrefix + result;
      return result;
    }

    public static string ToHexWithPrefix(byte[] bytes, int length) {
      string result = ToHex(bytes, length, false);
      if (!String.IsNullOrEmpty(result))
        return HexPrefix + result;
      return result;
    }

    /// <summary>
    /// Uses the whole array; bytes must be non-null.
    /// </summary>
    public static string ToHex(byte[] bytes, bool delimBySpaces) {
      return ToHex(bytes, bytes.Length, delimBySpaces);
    }

    /// <summary>
    /// length is clamped to the array size, and zero returns String.Empty. With spaces each byte
    /// takes 3 chars and the final space is cut off, so {0x1F, 0xA0} becomes "1F A0". A negative
    /// length makes the char array size negative, so the allocation throws.
    /// </summary>
    public static string ToHex(byte[] bytes, int length, bool delimBySpaces) {
      length = Math.Min(length, bytes.Length);
      if (length == 0)
        return String.Empty;

      char[] result = new char[length * (delimBySpaces ? 3 : 2)];
      int j = 0;
      for (int i = 0; i < length; i++) {
        byte b = bytes[i];
        result[j++] = HexChar[(b >> 4) & 0x0F];
        result[j++] = HexChar[b & 0x0F];
        if (delimBySpaces) {
          result[j++] = ' ';
        }
      }
      return new string(result, 0, result.Length - (delimBySpaces ? 1 : 0));
    }

    /// <summary>
    /// Builds the string.
    /// </summary>
    public static void ToHex(byte[] bytes, bool delimBySpaces, StringBuilder builder) {
      // Unlike the string-returning overload, this one keeps the trailing space: {0x1F} with
      // spaces appends "1F ". An empty array appends nothing.
      int charCount = delimBySpaces ? 3 : 2;
      if (bytes.Length * charCount == 0)
        return;

      for (int i = 0; i < bytes.Length; i++) {
        byte b = bytes[i];
        builder.Append(HexChar[(b >> 4) & 0x0F]);
        builder.Append(HexChar[b & 0x0F]);
        if (delimBySpaces)
          builder.Append(' ');
      }
    }

    /// <summary>
    /// Builds the string.
    /// </summary>
    public static void ToHex(byte[] bytes, bool delimBySpaces, TextWriter writer) {
      // Same output as the StringBuilder overload, including the trailing space after the last
      // byte.
      int charCount = delimBySpaces ? 3 : 2;
      if (bytes.Length * charCount == 0)
        return;

      for (int i = 0; i < bytes.Length; i++) {
        byte b = bytes[i];
        writer.Write(HexChar[(b >> 4) & 0x0F]);
        writer.Write(HexChar[b & 0x0F]);
        if (delimBySpaces)
          writer.Write(' ');
      }
    }

    /// <summary>
    /// Uses stream.Length but reads from the current position. If fewer bytes remain, ReadByte
    /// returns -1, which the byte cast turns into 0xFF, printed as "FF".
    /// </summary>
    public static string ToHex(Stream stream, bool delimBySpaces) {
      return ToHex(stream, delimBySpaces, stream.Length);
    }

    public static string ToHex(Stream stream, bool delimBySpaces, long length) {
      int charCount = delimBySpaces ? 3 : 2;
      // length is cast to int before multiplying. With spaces, 4 bytes give 12 chars, and the
      // final separator is dropped when the string is built, leaving 11.
      int resultCount = (int)length * charCount;
      if (resultCount == 0)
        return String.Empty;

      char[] result = new char[resultCount];
      int j = 0;
      for (int i = 0; i < length; i++) {
        byte b = (byte)stream.ReadByte();
        result[j++] = HexChar[(b >> 4) & 0x0F];
        result[j++] = HexChar[b & 0x0F];
        if (delimBySpaces)
          result[j++] = ' ';
      }
      return new string(result, 0, resultCount - (delimBySpaces ? 1 : 0));
    }

    /// <summary>
    /// The separator is written before every byte after the first, so no trailing space is
    /// produced. Nothing is written for an empty stream or a non-positive length, but length is not
    /// clamped to the bytes remaining.
    /// </summary>
    public static void ToHex(Stream stream, bool delimBySpaces, long length, TextWriter output) {
      if (stream.Length == 0 || length <= 0)
        return;

      if (delimBySpaces) {
        byte b = (byte)stream.ReadByte();
        output.Write(HexChar[(b >> 4) & 0x0F]);
        output.Write(HexChar[b & 0x0F]);
        for (int i = 1; i < length; i++) {
          b = (byte)stream.ReadByte();
          output.Write(' ');
          output.Write(HexChar[(b >> 4) & 0x0F]);
          output.Write(HexChar[b & 0x0F]);
        }
      }
      else {
        for (int i = 0; i < length; i++) {
          byte b = (byte)stream.ReadByte();
          output.Write(HexChar[(b >> 4) & 0x0F]);
          output.Write(HexChar[b & 0x0F]);
        }
      }
    }

    #endregion

    #region Timing

    /// <summary>
    /// Shared by StartTiming and FinishTiming. StartTiming sets it to false if
    /// QueryPerformanceCounter fails, after which both fall back to Environment.TickCount.
    /// </summary>
    private static bool hasPerfGauge = true;
    /// <summary>
    /// Set once as 1 / frequency to convert counter ticks to seconds.
    /// </summary>
    private static double secondsPerTick;
    /// <summary>
    /// A small negative offset added to every measured interval. It stays 0.0 while the calibration
    /// loop itself runs.
    /// </summary>
    private static double timeCorrection = 0.0;

    /// <summary>
    /// Only runs calibration when a performance counter exists. Otherwise timing uses millisecond
    /// TickCount and timeCorrection stays zero.
    /// </summary>
    private static void InitializeTiming() {
      long frequency = 0;
      hasPerfGauge = UnsafeNativeMethods.QueryPerformanceFrequency(ref frequency) != 0;
      if (hasPerfGauge) {
        secondsPerTick = 1.0 / frequency;
        long overhead = StartTiming();
        // The outer measurement covers 999 inner Start/Finish pairs plus its own pair, about 1000
        // in all. Multiplying by 1000 and dividing by 1000000 divides the total by 1000, giving
        // minus the mean cost of one pair. For example, 0.002 s total gives a correction of
        // -0.000002 s.
        for (int i = 0; i < 999; i++) {
          long discreteOverhead = StartTiming();
          FinishTiming(discreteOverhead);
        }
        timeCorrection = -FinishTiming(overhead) * 1000 / 1000000;
      }
    }

    /// <summary>
    /// Returns either a raw counter value or TickCount reinterpreted as an unsigned 32-bit value.
    /// The return must go back to FinishTiming unchanged, because it only has meaning in the mode
    /// it was taken in.
    /// </summary>
    public static long StartTiming() {
      if (hasPerfGauge) {
        long start = 0;
        hasPerfGauge = UnsafeNativeMethods.QueryPerformanceCounter(ref start) != 0;
        return start;
      }
      else
        return (uint)Environment.TickCount;
    }

    /// <summary>
    /// Elapsed seconds are (end - start) × secondsPerTick plus the negative correction, clamped at
    /// zero because the correction can exceed very short intervals.
    /// </summary>
    public static double FinishTiming(long startCounter) {
      if (hasPerfGauge) {
        long end = 0;
        UnsafeNativeMethods.QueryPerformanceCounter(ref end);
        double elapsedSeconds = (end - startCounter) * secondsPerTick + timeCorrection;
        if (elapsedSeconds < 0.0)
          elapsedSeconds = 0.0;
        return elapsedSeconds;
      }
      else {
        // Fallback mode works on 32-bit unsigned millisecond values and returns the absolute
        // difference divided by 1000. For example, start 5000 and end 6500 give 1.5 seconds.
        uint start = (uint)startCounter;
        uint end = (uint)Environment.TickCount;
        return (double)((end > start) ? (end - start) : (start - end)) / 1000;
      }
    }

    #endregion

    #region Clipboard

    /// <summary>
    /// Returns null instead of throwing when the clipboard is held by another process
    /// (ExternalException) or the calling thread is not STA (ThreadStateException).
    /// </summary>
    public static IDataObject GetDataFromClipboard() {
      try {
        return Clipboard.GetDataObject();
      }
      catch (ExternalException) {
      }
      catch (ThreadStateException) {
      }
      return null;
    }

    /// <summary>
    /// With copy = true, Clipboard.SetDataObject keeps the data on the clipboard after the
    /// application exits. Only the thread-state failure is logged; a busy clipboard is silently
    /// ignored.
    /// </summary>
    public static void SetDataToClipboard(object data, bool copy) {
      try {
        Clipboard.SetDataObject(data, copy);
      }
      catch (ExternalException) {
      }
      catch (ThreadStateException e) {
        Tracer.WriteException(e);
      }
    }

    /// <summary>
    /// Stores data under a named custom format; errors are handled the same way as in the overload
    /// above.
    /// </summary>
    public static void SetDataToClipboard(object data, string format) {
      try {
        Clipboard.SetData(format, data);
      }
      catch (ExternalException) {
      }
      catch (ThreadStateException e) {
        Tracer.WriteException(e);
      }
    }

    /// <summary>
    /// Only clipboard-busy and thread-state errors are caught. Clipboard.SetText rejects null or
    /// empty text with ArgumentNullException, which reaches the caller.
    /// </summary>
    public static void SetDataToClipboard(string text) {
      try {
        Clipboard.SetText(text);
      }
      catch (ExternalException) {
      }
      catch (ThreadStateException e) {
        Tracer.WriteException(e);
      }
    }

    #endregion

    #region FileMasks

    /// <summary>
    /// Escapes a wider set than ConvertWildCardToRegexp, including '+', '[', ']' and '#'. Because
    /// '#' is escaped first, the '#' → \d rule in MakePatternInternal is never reached from here.
    /// </summary>
    public static string MakePattern(string userMask, bool wrapPattern) {
      string pattern = ".$^{(|)+[]#";
      return MakePatternInternal(userMask, wrapPattern, pattern);
    }

    /// <summary>
    /// Leaves '[', ']', '+' and '#' unescaped. Bracket classes therefore survive, "[!a]" becomes
    /// "[^a]" and "#" becomes \d.
    /// </summary>
    public static string ConvertWildCardToRegexp(string userMask, bool wrapPattern) {
      string pattern = ".$^{(|)";
      return MakePatternInternal(userMask, wrapPattern, pattern);
    }

    /// <summary>
    /// The branch order matters: '*', '?' and "[!" are handled before the escape set is checked.
    /// Example: "*.cs" with wrapping gives "^.*\.cs$". Null or empty input returns "^.*$" whatever
    /// wrapPattern is.
    /// </summary>
    private static string MakePatternInternal(string userMask, bool wrapPattern, string pattern) {
      // Letters in this set and digits are passed through after a backslash, so a mask like "\d"
      // stays a regex class and "\1" a backreference.
      String safeChars = "bBdDsSwWaAzZGtrvfexucp";
      if (userMask == String.Empty || userMask == null)
        return @"^.*$";

      // Capacity is only a hint; "*" expands to two chars and escapes add one each.
      StringBuilder s = new StringBuilder(userMask.Length * 2 + 2);
      if (wrapPattern)
        s.Append(@"^");

      for (int i = 0; i < userMask.Length; i++) {
        if (userMask[i] == '*')
          s.Append(".*");
        else if (userMask[i] == '?')
          s.Append('.');
        else if (userMask[i] == '!' && i > 0 && userMask[i - 1] == '[')
          s.Append("^");
        else if (pattern.IndexOf(userMask[i]) > -1)
          s.AppendFormat(@"\{0}", userMask[i]);
        else if (userMask[i] == '\\' && i + 1 < userMask.Length) {
          // Special characters
          i++;
          // "\n" in a mask is expanded to \r\n so it matches a Windows line break. A lone
          // backslash as the last char skips this branch and is appended as is.
          if (userMask[i] == 'n')
            s.Append(@"\r\n");
          else if (safeChars.IndexOf(userMask[i]) > -1 || Char.IsDigit(userMask[i]))
            s.Append(userMask[i]);
          else
            s.AppendFormat(@"\{0}", userMask[i]);
        }
        else if (userMask[i] == '#')
          s.Append(@"\d");
        else
          s.Append(userMask[i]);
      }

      if (wrapPattern)
        s.Append("$");

      return s.ToString();
    }

    /// <summary>
    /// Every char of the set gets a backslash in front; ']' and '}' are not in the set and are
    /// copied unchanged. A null input throws on inputString.Length.
    /// </summary>
    public static string ExcludeEscapeCharacters(string inputString) {
      string searchPattern = ".$^{[(|)*+?\\";
      StringBuilder s = new StringBuilder();
      for (int i = 0; i < inputString.Length; i++) {
        if (searchPattern.IndexOf(inputString[i]) > -1)
          s.Append("\\");
        s.Append(inputString[i]);
      }
      return s.ToString();
    }

    /// <summary>
    /// A null or empty mask gives the unwrapped pattern ".*\..*", which needs a dot somewhere in
    /// the name. Otherwise the mask is split on ',' and ';'. Entries are not trimmed, so " *.txt"
    /// keeps its leading space, and an empty entry, as in "*.cs;", becomes "^.*$" and matches
    /// everything.
    /// </summary>
    public static Regex[] MakeFileMaskPatterns(string fileMask) {
      Regex[] filePatterns = null;
      if (string.IsNullOrEmpty(fileMask))
        filePatterns = new[] { new Regex(MakePattern("*.*", false)) };
      else {
        string[] strPatterns = fileMask.Split(",;".ToCharArray());
        filePatterns = new Regex[strPatterns.Length];
        for (int i = 0; i < strPatterns.Length; i++) {
          filePatterns[i] = new Regex(MakePattern(strPatterns[i], true));
        }
      }
      return filePatterns;
    }

    /// <summary>
    /// A name matches if any pattern matches starting at index 0. Wrapped patterns are anchored
    /// anyway. A null pattern array returns false.
    /// </summary>
    public static bool IsMatchPattern(string input, Regex[] patterns) {
      if (patterns != null) {
        foreach (Regex p in patterns) {
          Match m = p.Match(input);
          if (m.Success && m.Index == 0)
            return true;
        }
      }
      return false;
    }

    #endregion

    #region Strings

    /// <summary>
    /// maxLength of 0 or less returns empty. A maxLength of 1 or 2 takes a prefix without "..." and
    /// throws if text is shorter. Otherwise an over-long text keeps maxLength - 3 chars plus "...":
    /// "abcdef" with 5 gives "ab...".
    /// </summary>
    public static string GetShortString(string text, int maxLength) {
      if (maxLength < 3) {
        if (maxLength <= 0)
          return String.Empty;
        return text.Substring(0, maxLength);
      }
      if (text.Length > maxLength)
        return text.Substring(0, maxLength - 3) + "...";
      return text;
    }

    /// <summary>
    /// Returns string with specified maximum length. If resultant string length is less that
    /// maximum supplied length, "..." symbol is added at the end of the string. 
    /// If path has directory separator symbol, text between first and last "...".
    /// </summary>
    public static string GetShortCaption(string fullCaption, int maxWidth) {
      // Captions of 3 chars or fewer, or no longer than maxWidth, are returned unchanged.
      if (fullCaption.Length <= 3)
        return fullCaption;

      int width = maxWidth;
      if (width < fullCaption.Length) {
        StringBuilder retval = new StringBuilder(width);
        // Three chars are reserved for the "..." marker.
        width -= 3;
        int i, charactersAfter;
        int indexOf = fullCaption.LastIndexOf('\\');
        // Path case: keeps the first two chars, then "...", then chars just before the last
        // backslash, then everything from that backslash on. Example: "C:\dir\subdir\file.txt" (22
        // chars) with maxWidth 16 gives width 13, indexOf 13 and charactersAfter 9. That gives i =
        // 13 - (13 - 9 - 2) = 11 and the result "C:...ir\file.txt", 16 chars. If the tail alone is
        // longer than the space left, the loop adds nothing and the result is longer than
        // maxWidth.
        if (indexOf >= 0) {
          charactersAfter = fullCaption.Length - indexOf;
          retval.Append(fullCaption[0]);
          retval.Append(fullCaption[1]);
          retval.Append("...");
          i = indexOf - (width - charactersAfter - 2);
          for (; i < indexOf;)
            retval.Append(fullCaption[i++]);
          retval.Append(fullCaption.Substring(indexOf));
        }
        else {
          // No backslash: keeps width / 2 chars from each end. "abcdefghij" with maxWidth 7 gives
          // width 4, two chars per side and "ab...ij". An odd width loses one char to integer
          // division.
          int charactersBefore = width / 2;
          i = 0;
          for (; i < charactersBefore;)
            retval.Append(fullCaption[i++]);
          retval.Append("...");
          i = fullCaption.Length - charactersBefore;
          for (; i < fullCaption.Length;)
            retval.Append(fullCaption[i++]);
        }
        return retval.ToString();
      }
      return fullCaption;
    }

    /// <summary>
    /// Returns string that corresponding width (in pixels) of form element. If you passing control, 
    /// that is not displaying, result can be wrong.
    /// </summary>
    public static string GetShortCaption(string fullCaption, Control control) {
      if (fullCaption.Length <= 3)
        return fullCaption;

      Font font = control.Font;
      int maxWidth = 0;
      using (Graphics g = Graphics.FromHwnd(control.Handle)) {
        // Estimates how many chars fit by proportion: control width × caption length ÷ measured
        // caption width. For example, a 200 px control and a 50-char caption measuring 400 px
        // allow 25 chars. Reading control.Handle creates the handle if it does not exist yet.
        maxWidth = (int)((control.Width * fullCaption.Length) / g.MeasureString(fullCaption, font).Width);
      }
      return GetShortCaption(fullCaption, maxWidth);
    }

    /// <summary>
    /// Checks if string contains wild card symbols (without escapes).
    /// </summary>
    public static bool WildCardExist(string text) {
      // Cheap early exit before the escape-aware scan.
      if (text.IndexOf('*') == -1 && text.IndexOf('?') == -1)
        return false;

      // Each backslash toggles the flag, so "\\*" (two backslashes then a star) counts as an
      // unescaped wildcard. Ordinary chars do not reset the flag, so in "\a*" the star still
      // counts as escaped and the result is false.
      bool escaped = false;
      for (int i = 0; i < text.Length; i++) {
        if (text[i] == '\\') {
          escaped = !escaped;
          continue;
        }
        if (text[i] == '*' || text[i] == '?') {
          if (!escaped)
            return true;
          escaped = false;
        }
      }
      return false;
    }

    /// <summary>
    /// Builds a LIKE pattern in which '%', '_' and single quotes are prefixed with a backslash.
    /// Unless wholeWord is set, the pattern is wrapped in '%' on both sides. Example: "a*b_" with
    /// wildcards gives "%a%b\_%".
    /// </summary>
    public static string GetSqlPattern(string pattern, bool wildCards, bool wholeWord) {
      StringBuilder result = new StringBuilder(pattern.Length * 2);
      bool escaped = false;
      if (!wholeWord)
        result.Append("%");
      for (int i = 0; i < pattern.Length; i++) {
        if (pattern[i] == '%' || pattern[i] == '_' || pattern[i] == '\'')
          result.AppendFormat(@"\{0}", pattern[i]);
        else {
          if (wildCards) {
            // With wildcards, backslashes toggle an escape state: a pair emits four backslash
            // chars, a single one emits nothing. Ordinary chars do not clear the state.
            if (pattern[i] == '\\') {
              // Replacing escapes
              if (escaped)
                result.Append(@"\\\\");
              escaped = !escaped;
              continue;
            }
            // An escaped '?' or '*' is kept literally; an unescaped one becomes '_' or '%'.
            if (pattern[i] == '?' || pattern[i] == '*') {
              if (escaped) {
                result.Append(pattern[i]);
                escaped = false;
              }
              else
                result.Append(pattern[i] == '?' ? "_" : "%");
              continue;
            }
          }
          else {
            // Without wildcards, every backslash is written as four backslash chars.
            if (pattern[i] == '\\') {
              result.Append(@"\\\\");
              continue;
            }
          }
          result.Append(pattern[i]);
        }
      }
      if (!wholeWord)
        result.Append("%");
      return result.ToString();
    }

    /// <summary>
    /// Null or empty input matches everything. With wrap and without wholeWord, the pattern is
    /// padded with ".*" and anchored, so "a*b" with wildcards gives "^.*a.*b.*$".
    /// </summary>
    public static string GetRegexpPattern(string pattern, bool wildCards, bool wholeWord, bool wrap) {
      if (pattern == String.Empty || pattern == null)
        return @"^.*$";

      StringBuilder result = new StringBuilder();

      // Chars in this set are always emitted with a backslash. When wildcards are off, '?' and '*'
      // are added so they are matched literally.
      string specialChars = @"$^{[(|)+.\'";
      if (!wildCards)
        specialChars = specialChars + @"?*";

      bool escaped = false;
      if (wrap && !wholeWord) {
        result.Append(@"^");
        result.Append(".*");
      }

      // Whole-word mode brackets the text with groups that accept a word boundary, a string edge
      // or whitespace, in place of the ".*" padding.
      if (wholeWord)
        result.Append(@"(\b|^|\s)");

      for (int i = 0; i < pattern.Length; i++) {
        if (wildCards) {
          // A backslash pair emits one escaped backslash, and an escaped '*' or '?' is emitted as
          // a literal.
          if (pattern[i] == '\\') {
            // Replacing escapes
            if (escaped)
              result.Append(@"\\");
            escaped = !escaped;
            continue;
          }
          if (pattern[i] == '*' || pattern[i] == '?') {
            if (escaped) {
              result.AppendFormat(@"\{0}", pattern[i]);
              escaped = false;
            }
            else
              result.Append(pattern[i] == '*' ? ".*" : ".");
            continue;
          }
        }
        // A special char is escaped even right after a backslash, and the escape state then stays
        // set, so it carries over to the next char.
        if (specialChars.IndexOf(pattern[i]) > -1) {
          result.AppendFormat(@"\{0}", pattern[i]);
        }
        else {
          // A backslash followed by an ordinary char is rejected with ArgumentException.
          if (escaped)
            throw new ArgumentException();
          result.Append(pattern[i]);
        }
      }
      if (wholeWord)
        result.Append(@"(\b|$|\s)");

      if (wrap && !wholeWord) {
        result.Append(".*");
        result.Append("$");
      }

      return result.ToString();
    }

    #endregion

    #region Adjusting

    /// <summary>
    /// Fits control into owner between the controls docked Top and those docked Bottom (haveTop
    /// sums the Bottom heights).
    /// </summary>
    public static void SetToolWindowControlLayout(Control owner, Control control) {
      int dx = 0;
      int dy = 0;
      int haveTop = 0;
      bool hasTopPanels = false;
      foreach (Control c in owner.Controls) {
        if (c.Dock == DockStyle.Bottom)
          haveTop += c.Height;
        else if (c.Dock == DockStyle.Top) {
          dy += c.Height;
          hasTopPanels = true;
        }
      }
      // In the VS IDE the control gets a 1-pixel inset on the left, right and bottom. If there are
      // no top panels, dy drops to -1 so that Top ends at 0.
      if (ServiceManager.Shell.IdeType == IdeType.VS) {
        dx = 1;
        if (dy == 0) {
          dy--;
        }
      }
      // If top panels exist but their total height is at most one pixel, 25 pixels are added.
      if (dy <= 1 & hasTopPanels)
        dy += 25;
      // Example: owner 300×200 in VS with a 30 px Top panel and a 20 px Bottom panel gives Top 31,
      // Left 1, Width 298 and Height 200 - 31 - 1 - 20 = 148.
      control.Top = dy + dx;
      control.Left = dx;
      control.Width = owner.Width - dx * 2;
      control.Height = owner.Height - control.Top - dx - haveTop;
    }

    #endregion               

    /// <summary>
    /// Gets column size information from schema table and assigns it to corresponding DataColumn object
    /// </summary>
    public static void SetColumnSizes(DataTable dataTable, DataTable schemaTable) {
      // Copies each schema row's ColumnSize into the matching DataColumn's ExtendedProperties
      // under "size". ColumnSize must hold a boxed int, and "size" must not already exist, since
      // Add on the property collection rejects duplicates.
      int sizeColumn = schemaTable.Columns["ColumnSize"].Ordinal;
      int schemaIndex = 0;
      int nameIndex = schemaTable.Columns["ColumnName"].Ordinal;
      long columnSize;
      // When counts match, schema rows are paired with columns by position. When they differ,
      // names are compared, and a mismatched data column gets no size.
      bool countFlag = !(schemaTable.Rows.Count == dataTable.Columns.Count);
      bool checkedFlag = false;
      foreach (DataColumn col in dataTable.Columns) {
        if (schemaIndex < schemaTable.Rows.Count) {
          if (countFlag && String.Compare(col.ColumnName, (string)schemaTable.Rows[schemaIndex][nameIndex], false) != 0) {
            // At most one schema row is skipped per run of consecutive mismatched columns; further
            // mismatches in the same run do not advance schemaIndex.
            if (!checkedFlag)
              schemaIndex++;
            checkedFlag = true;
            continue;
          }

          checkedFlag = false;
          // Formatting the int as hex and parsing it as Int64 turns a negative size into its
          // unsigned 32-bit value, so -1 becomes 4294967295; non-negative sizes are unchanged.
          columnSize = Convert.ToInt64(((int)schemaTable.Rows[schemaIndex++][sizeColumn]).ToString("X"), 16);
          col.ExtendedProperties.Add("size", columnSize);
        }
      }
    }

    /// <summary>
    /// A null utmParams opens the link unchanged.
    /// </summary>
    public static void OpenLinkNewWindow(string link, UtmMarkerParameters utmParams) {
      string utmFormatParams;
      if (utmParams == null) {
        OpenLinkNewWindow(link);
        return;
      }

      utmFormatParams = utmParams.ToString();
      // When the link already holds a name=value pair, the parameters are joined with '&'. Trim
      // removes '?' from both ends of the parameter string.
      if (HttpUtility.ParseQueryString(link).HasKeys())
        utmFormatParams = @"&" + utmFormatParams.Trim(new[] { '?' });

      OpenLinkNewWindow(link + utmFormatParams);
    }

    public static void OpenLinkNewWindow(string link, string utmSourceType) {
      OpenLinkNewWindow(link, new UtmMarkerParameters(utmSourceType));
    }

    /// <summary>
    /// Nothing opens unless the product type's assembly carries ProductInfoAttribute.
    /// </summary>
    public static void OpenLinkNewWindow(IProductInfo productInfo, string link, string tag) {
      object[] attributes = productInfo.GetType().Assembly.GetCustomAttributes(typeof(ProductInfoAttribute), false);
      if (attributes != null && attributes.Length > 0) {
        string utmMarkerFormat = @"?utm_campaign=UI_products&utm_source={0}&utm_medium={1}";
        string productName = ((ProductInfoAttribute)attributes[0]).ProductName;
        string productNameSuffix = ((ProductInfoAttribute)attributes[0]).ProductPrefix;
        string caption = String.Empty;
        // License-info products are tagged "trial". Other products use their edition caption, and
        // a caption starting with the literal shown (case-insensitive) is shortened to "ru".
        if (productInfo is ILicenseInfo) {
          caption = @"trial";
        }
        else {
          caption = productInfo.GetString(ProductInfoString.ProductEdition);
          if (caption.StartsWith("русская", StringComparison.InvariantCultureIgnoreCase))
            caption = @"ru";
        }

        StringBuilder utmMarkerParams = new StringBuilder(productName.Length);
        utmMarkerParams.Append(productName);
        if (!String.IsNullOrEmpty(productNameSuffix))
          utmMarkerParams.Append('_').Append(productNameSuffix);
        if (!String.IsNullOrEmpty(caption))
          utmMarkerParams.Append('_').Append(caption);
        // The source part is name, optional prefix and optional caption joined by '_', with spaces
        // turned into '_'. Only the appended query is lowercased, not the link. Example: name "My
        // Tool", edition "Standard", tag "menu" gives
        // "?utm_campaign=ui_products&utm_source=my_tool_standard&utm_medium=menu". A '?' is used
        // even if the link already has a query.
        OpenLinkNewWindow(link + String.Format(utmMarkerFormat, utmMarkerParams.Replace(' ', '_'), tag).ToLower());
      }
    }

    /// <summary>
    /// Looks up the user's chosen http handler (its ProgId) and that handler's open command in
    /// HKCR. When any key is missing, executableName stays empty and the link is opened through the
    /// shell.
    /// </summary>
    public static void OpenLinkNewWindow(string link) {
      string executableName = String.Empty;
      string argumentLine = link;
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice")) {
        if (key != null) {
          object value = key.GetValue("Progid");
          if (value != null) {
            string subKey = value.ToString() + @"\shell\open\command";
            using (RegistryKey key2 = Registry.ClassesRoot.OpenSubKey(subKey)) {
              if (key2 != null) {
                string templ = (string)key2.GetValue(string.Empty, string.Empty);
                CommandLine command = new CommandLine();
                command.Parse(templ);
                executableName = command.ExecutablePath;
                argumentLine = command.ArgumentLine;
                // Double quotes in the link become %22 so the link cannot close a quoted argument.
                // It replaces "%1" in the command template, or is appended when there is no
                // placeholder.
                string safeLink = link.Replace("\"", "%22");
                if (argumentLine.Contains("%1"))
                  argumentLine = argumentLine.Replace("%1", safeLink);
                else
                  argumentLine = argumentLine + " " + safeLink;

                // The executable path is taken again from the raw command value: lowercased,
                // quotes stripped, and cut just after the last ".exe" so trailing arguments are
                // removed.
                executableName = key2.GetValue(null).ToString().ToLower().Replace("\"", "");
                if (!executableName.EndsWith(".exe"))
                  executableName = executableName.Substring(0, executableName.LastIndexOf(".exe", StringComparison.Ordinal) + ".exe".Length);
              }
            }
          }
        }
      }
      ProcessStartInfo start;
      // The parsed browser is started directly only when its file exists; otherwise the link
      // itself is shell-executed.
      if (File.Exists(executableName)) {
        start = new ProcessStartInfo(executableName, argumentLine);
      }
      else {
        start = new ProcessStartInfo(link);
        start.UseShellExecute = true;
      }

      Process.Start(start);
    }

    /// <summary>
    /// Substitutes specified to a form control.
    /// </summary>
    public static void SubstituteControl(object source, ref Control target, bool useStatusBar) {
      // source must be a Control. Its layout, name, tab settings and Enabled state are copied from
      // target first, so the new control takes the old one's place exactly.
      Control control = (Control)source;
      control.Anchor = target.Anchor;
      control.Dock = target.Dock;
      control.Enabled = target.Enabled;
      control.Location = target.Location;
      control.Name = target.Name;
      control.Size = target.Size;
      control.TabIndex = target.TabIndex;
      control.TabStop = target.TabStop;

      // target must have a parent. Its index is read before removal; Add appends at the end, and
      // SetChildIndex then restores the original z-order position.
      Control.ControlCollection collection = target.Parent.Controls;
      int tail = collection.IndexOf(target);
      collection.Remove(target);
      // The ref parameter is updated so the caller's field now refers to the new control.
      target = (Control)source;
      collection.Add(target);
      collection.SetChildIndex(target, tail);
      if (target is IStatusBarUser)
        ((IStatusBarUser)target).UseStatusBar = useStatusBar;
    }

    /// <summary>
    /// Removes empty strings by reserving only the trailing "\r\n"
    /// </summary>
    public static string RemoveEmptyLines(string text) {
      // Null or empty text is returned as is. The builder is created only once a run of line
      // breaks longer than Environment.NewLine is found, so text needing no change is only
      // trimmed.
      if (string.IsNullOrEmpty(text))
        return text;

      int length = text.Length;
      StringBuilder result = null;
      for (int i = 0; i < length; i++) {
        char ch = text[i];
        if (ch == '\r' || ch == '\n') {
          // Checking next \r\n
          int j = i;
          // Scans to the end of the current run of '\r' and '\n' chars. If the run reaches the end
          // of the text, trailing breaks are dropped: the built result is returned, or the trimmed
          // original.
          do {
            j++;
            if (j == length) {
              if (result != null)
                return result.ToString();
              return text.Trim();
            }
            ch = text[j];
          } while (ch == '\n' || ch == '\r');

          // A run longer than NewLine becomes one NewLine. Example: "a\r\n\r\nb" has a 4-char run,
          // giving "a\r\nb". A run at the very start drops entirely, leaving the first text char.
          if (j - i > Environment.NewLine.Length) {
            if (result == null) {
              if (i > 0) {
                result = new StringBuilder(text.Substring(0, i));
                result.Append(Environment.NewLine).Append(ch);
              }
              else {
                result = new StringBuilder();
                result.Append(ch);
              }
            }
            else {
              result.Append(Environment.NewLine).Append(ch);
            }
          }
          else if (result != null) {
            result.Append(Environment.NewLine).Append(ch);
          }

          // The char at j has already been appended, or in the unbuilt case is still in the
          // original text, so the loop skips over it.
          i = j;
        }
        else if (result != null) {
          result.Append(ch);
        }
      }
      if (result != null)
        return result.ToString();

      return text.Trim();
    }

    /// <summary>
    /// Creates an instance of specified type with containing ioc container as a dependency for constructor.
    /// </summary>
    public static object CreateInstanceWithContainer(string typeDeclaration, Guid containerId) {
      return CreateInstanceWithContainer<object>(typeDeclaration, containerId);
    }

    /// <summary>
    /// Creates an instance of specified type with containing ioc container as a dependency for constructor.
    /// </summary>
    public static T CreateInstanceWithContainer<T>(string typeDeclaration, Guid containerId) where T : class {
      // A public constructor taking exactly one IIocContainer is used when containerId is not
      // Guid.Empty. Otherwise, or when no such constructor exists, the public parameterless
      // constructor is used.
      Type type = Type.GetType(typeDeclaration);
      if (containerId != Guid.Empty) {
        foreach (ConstructorInfo ci in type.GetConstructors()) {
          ParameterInfo[] parameters = ci.GetParameters();
          if (parameters.Length == 1 && parameters[0].ParameterType == typeof(IIocContainer))
            return (T)ci.Invoke(new object[] { ServiceManager.GetContainer(containerId) });
        }
      }
      return (T)Activator.CreateInstance(type);
    }

    /// <exclude/>
    public static bool GetBit(int mask, int bits) {
      // True if any bit of mask is set: mask 0x6 and bits 0x2 give true.
      return ((bits & mask) != 0);
    }

    /// <exclude/>
    public static void SetBit(int mask, ref int bits, bool bit) {
      // Sets or clears every bit of mask in bits.
      if (bit)
        bits |= mask;
      else
        bits &= ~mask;
    }

    /// <exclude/>
    public static int Max(params int[] values) {
      // Needs at least one value; calling Max() with no arguments throws IndexOutOfRangeException.
      int res = values[0];
      for (int i = 1; i < values.Length; i++) {
        if (values[i] > res)
          res = values[i];
      }
      return res;
    }

    /// <exclude/>
    public static bool IsNull(Object val) {
      // Covers null, DBNull and SqlTypes values implementing INullable, such as a null SqlInt32.
      if (val == null || val is DBNull)
        return true;
      INullable nullable = val as INullable;
      if (nullable != null)
        return nullable.IsNull;
      return false;
    }

    /// <exclude/>
    public static T[] Collect<T>(params T[] values) {
      // A params call with an existing T[] returns that same array, not a copy.
      return values;
    }

    /// <exclude/>
    public static IEnumerable<T> ConcatArgs<T>(this IEnumerable<T> instance, params T[] args) {
      // Extension method; Concat is lazy, so args are read when the result is enumerated.
      return instance.Concat(args);
    }

    /// <summary>
    /// Determines whether the string is a number.
    /// </summary>
    public static bool IsNumber(string s) {
      // NumberStyles.Number allows signs, whitespace, thousands separators and a decimal point,
      // but not exponents. The current culture is tried before the invariant one, so "1.5" still
      // parses under a culture using ','. Null returns false.
      double d;
      // current culture
      if (double.TryParse(s, System.Globalization.NumberStyles.Number, null, out d) == true)
        return true;

      // invariant culture
      return double.TryParse(s, System.Globalization.NumberStyles.Number,
          System.Globalization.NumberFormatInfo.InvariantInfo, out d);
    }

    /// <summary>
    /// Loads an image from resources.
    /// </summary>
    /// <param name="assembly">Assembly that stores resources.</param>
    /// <param name="resName">Resource name.</param>
    public static Bitmap GetBitmap(Assembly assembly, string resName) {
      // The resource is found by name suffix. The stream is left open because Image.FromStream
      // needs it for the lifetime of the image. The cast throws if the resource is not a bitmap.
      Stream stream = GetResourceStream(assembly, resName);
      if (stream == null)
        return null;
      return (Bitmap)Image.FromStream(stream);
    }

    /// <summary>
    /// Loads an icon from resources.
    /// </summary>
    /// <param name="assembly">Assembly that stores resources.</param>
    /// <param name="resName">Resource name.</param>
    public static Icon GetIcon(Assembly assembly, string resName) {
      // Same suffix lookup as GetBitmap; returns null when no resource name ends with resName.
      Stream stream = GetResourceStream(assembly, resName);
      if (stream == null)
        return null;
      return new Icon(stream);
    }

    /// <summary>
    /// Loads an image from resources.
    /// </summary>
    /// <param name="assembly">Assembly that stores resources.</param>
    /// <param name="resName">Resource name.</param>
    public static Image GetImage(Assembly assembly, string resName) {
      // Same suffix lookup; the stream stays open for the lifetime of the image.
      Stream stream = GetResourceStream(assembly, resName);
      if (stream == null)
        return null;
      return Image.FromStream(stream);
    }

    public static TypeConverter GetConverter(Type sourceType, params Type[] destTypes) {
      // Inherited TypeConverterAttributes are included.
      object[] attributes = sourceType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
      if (attributes != null) {
        foreach (TypeConverterAttribute converterAttribute in attributes) {
          // ConverterTypeName is expected to be assembly-qualified: the part before the first
          // comma is the type name and the rest the assembly. This parsing runs before the try, so
          // only creation and CanConvertTo failures are logged and skipped.
          int indexComma = converterAttribute.ConverterTypeName.IndexOf(',');
          string name = converterAttribute.ConverterTypeName.Substring(0, indexComma);
          string assemblyName = converterAttribute.ConverterTypeName.Substring(indexComma + 1).Trim();
          try {
            // Returns the first converter that can convert to any of destTypes; null if none can.
            TypeConverter converter = (TypeConverter)Activator.CreateInstance(assemblyName, name).Unwrap();
            foreach (Type type in destTypes) {
              if (converter.CanConvertTo(type))
                return converter;
            }
          }
          catch (Exception ex) {
            Tracer.WriteException(ex);
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Convert color image to black-white
    /// </summary>
    public static Bitmap DiscolorImage(Bitmap sourceImage) {
      // Works on a clone, so the source bitmap is not changed; null gives null.
      if (sourceImage == null)
        return null;

      Bitmap ans = (Bitmap)sourceImage.Clone();
      for (int i = 0; i < ans.Height; ++i)
        for (int j = 0; j < ans.Width; ++j) {
          Color pixel = ans.GetPixel(j, i);
          // Fully transparent pixels are left as they are.
          if (pixel.A != 0) {
            // The three weights sum to 65536, so the shift by 16 gives a weighted average in
            // 0..255 and white (255,255,255) stays 255. Alpha is kept.
            int grayPixValue = (19595 * pixel.R + 38469 * pixel.G + 7471 * pixel.B) >> 16;
            ans.SetPixel(j, i, Color.FromArgb(pixel.A, grayPixValue, grayPixValue, grayPixValue));
          }
        }
      return ans;
    }

    /// <summary>
    /// Retrieves a 32bpp icon from icon resource file.
    /// </summary>
    public static Bitmap BitmapFromIcon(Icon icon) {
      // Returns null if GetIconInfo fails. On every other path, both GDI bitmaps that GetIconInfo
      // creates are deleted.
      NativeMethods.ICONINFO iconInfo = new NativeMethods.ICONINFO();
      bool b = UnsafeNativeMethods.GetIconInfo(icon.Handle, ref iconInfo);
      if (!b)
        return null;
      NativeMethods.BITMAP cb = new NativeMethods.BITMAP();
      UnsafeNativeMethods.GetObject(iconInfo.hbmColor, Marshal.SizeOf(typeof(NativeMethods.BITMAP)), ref cb);
      // Color bitmaps that are not 32 bpp have no alpha to keep, so the plain Bitmap.FromHicon
      // conversion is used.
      if (cb.bmBitsPixel != 32) {
        UnsafeNativeMethods.DeleteObject(iconInfo.hbmColor);
        UnsafeNativeMethods.DeleteObject(iconInfo.hbmMask);
        return Bitmap.FromHicon(icon.Handle);
      }
      Bitmap working = Bitmap.FromHbitmap(iconInfo.hbmColor);
      BitmapData data = working.LockBits(new Rectangle(Point.Empty, working.Size), ImageLockMode.ReadOnly, working.PixelFormat);
      Bitmap ret;
      // The locked pixels are wrapped as Format32bppArgb so their alpha bytes are read as alpha,
      // and copied into a new Bitmap before UnlockBits. The wrapper only points into the memory of
      // working, which becomes invalid after unlock and dispose.
      using (Bitmap wrapper = new Bitmap(data.Width, data.Height, data.Stride, PixelFormat.Format32bppArgb, data.Scan0))
        ret = new Bitmap(wrapper);
      working.UnlockBits(data);
      working.Dispose();
      UnsafeNativeMethods.DeleteObject(iconInfo.hbmColor);
      UnsafeNativeMethods.DeleteObject(iconInfo.hbmMask);
      return ret;
    }

    /// <summary>
    /// Returns an icon for a given file extension - indicated by the name parameter.
    /// </summary>
    public static Icon ExtractAssociatedIcon(string fileExtension, bool smallIcon) {
      // USEFILEATTRIBUTES means the path does not need to exist, so a bare extension such as
      // ".txt" is enough. A failing call or a zero icon handle returns null.
      NativeMethods.SHFILEINFOW shfi = new NativeMethods.SHFILEINFOW();
      unchecked {
        int flags = (int)(NativeMethods.SHFI.USEFILEATTRIBUTES | NativeMethods.SHFI.ICON) | (smallIcon ? (int)NativeMethods.SHFI.SMALLICON : (int)NativeMethods.SHFI.LARGEICON);
        if (UnsafeNativeMethods.SHGetFileInfoW(fileExtension, 0, ref shfi, Marshal.SizeOf(typeof(NativeMethods.SHFILEINFOW)), flags) < 0 || shfi.hIcon == IntPtr.Zero)
          return null;
      }
      Icon ico = Icon.FromHandle(shfi.hIcon);
      UnsafeNativeMethods.DeleteObject(shfi.hIcon);
      return ico;
    }

    /// <summary>
    /// Compares two arrays of bytes.
    /// </summary>
    public static int Compare(byte[] a1, byte[] a2) {
      // Same reference, including two nulls, gives 0, and null sorts after any array. Length
      // decides before content, so {9} is less than {1, 0}. Equal lengths are then compared byte
      // by byte.
      if (a1 == a2) return 0;
      if (a1 == null) return 1;
      if (a2 == null) return -1;
      if (a1.Length < a2.Length) return -1;
      if (a1.Length > a2.Length) return 1;

      for (int i = 0; i < a1.Length; i++) {
        if (a1[i] > a2[i]) return 1;
        if (a1[i] < a2[i]) return -1;
      }
      return 0;
    }

    /// <summary>
    /// Copies part of a byte array.
    /// </summary>
    public static byte[] CopyBytes(byte[] bytes, int startIndex, int endIndex) {
      // endIndex is exclusive and clamped to the array length. For a 5-byte array, (1, 10) copies
      // indices 1..4, four bytes. An empty range throws ArgumentException, and a negative
      // startIndex fails on the first read.
      if (endIndex > bytes.Length)
        endIndex = bytes.Length;

      int size = endIndex - startIndex;
      if (size > 0) {
        byte[] buffer = new byte[size];
        for (int index = startIndex; index < endIndex && index < bytes.Length; index++)
          buffer[index - startIndex] = bytes[index];
        return buffer;
      }
      else
        throw new ArgumentException("endIndex less than startIndex.");
    }

    /// <summary>
    /// The current process always has its own name, so this list normally includes the caller
    /// itself. Enumeration by PID is used only when the lookup throws or returns nothing.
    /// </summary>
    public static IList<Process> GetCurrentProcessInstances() {
      Process currentProcess = Process.GetCurrentProcess();
      try {
        Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
        if (processes != null && processes.Length > 0)
          return new List<Process>(processes);
      }
      catch (InvalidOperationException) {
        // occurs in case of 64bit application running on windows 64
      }
      return GetCurrentProcessInstancesByEnum();
    }

    //see http://www.codeproject.com/dotnet/ListProcessInDotneT.asp
    private static IList<Process> GetCurrentProcessInstancesByEnum() {
      // The buffer holds 500 ids, 2000 bytes, which is the byte size passed to EnumProcesses, so
      // at most 500 processes are seen.
      uint[] pids = new uint[500];
      uint arraySizeReturned;
      if (!UnsafeNativeMethods.EnumProcesses(pids, 2000, out arraySizeReturned))
        return null;

      List<Process> processes = new List<Process>();
      // EnumProcesses reports bytes written, and each id is a 4-byte uint.
      arraySizeReturned /= 4; // number of results / 4
      for (int i = 0; i < arraySizeReturned; i++) {
        try {
          // Ids 0 and 1 are skipped. Processes that exit or cannot be opened are logged and
          // ignored.
          if (pids[i] > 1) {
            processes.Add(Process.GetProcessById((int)pids[i]));
          }
        }
        catch (Win32Exception ex) {
          Tracer.WriteException(ex);
        }
        catch (ArgumentException ex1) {
          Tracer.WriteException(ex1);
        }
      }

      // Only processes whose main module path matches this executable path, case-insensitively,
      // are kept. Those whose module cannot be read are removed. An empty result returns null.
      string path = Application.ExecutablePath;
      for (int i = processes.Count - 1; i >= 0; i--) {
        try {
          string module = processes[i].MainModule.FileName;
          if (String.Compare(path, module, StringComparison.InvariantCultureIgnoreCase) != 0)
            processes.RemoveAt(i);
        }
        catch (Win32Exception ex) {
          Tracer.WriteException(ex);
          processes.RemoveAt(i);
        }
      }
      if (processes.Count == 0)
        return null;
      return processes;
    }

    /// <summary>
    /// Retrieves string value of registry value.
    /// </summary>
    public static string GetStringResource(RegistryKey key, string valueName, string defaultValue) {
      // The registry value holds a resource name. Its assembly comes from
      // "<valueName>ResourceAssembly", or from a shared "ResourceAssembly" value when the
      // per-value one is absent. A missing key or value, or a non-string value, gives
      // defaultValue.
      string result = defaultValue;
      if (key != null && !string.IsNullOrEmpty(valueName)) {
        string value = key.GetValue(valueName, null) as string;
        if (!string.IsNullOrEmpty(value)) {
          string resAssemblyName = key.GetValue(valueName + "ResourceAssembly", null) as string;
          // The shared name is used only when the per-value entry is null. An empty per-value
          // entry skips it and the raw value is returned.
          if (resAssemblyName == null)
            resAssemblyName = key.GetValue("ResourceAssembly", null) as string;

          if (!string.IsNullOrEmpty(resAssemblyName)) {
            result = GetStringResource(resAssemblyName, value);
            // If the resource cannot be resolved, defaultValue is returned, or the raw registry
            // value when the default is empty.
            if (string.IsNullOrEmpty(result)) {
              if (string.IsNullOrEmpty(defaultValue))
                result = value;
              else
                result = defaultValue;
            }
          }
          else {
            result = value;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Null or empty arguments return null.
    /// </summary>
    public static string GetStringResource(string assemblyName, string resourceName) {
      if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(resourceName))
        return null;

      // Loading the passed assembly
      Assembly assembly = Assembly.Load(assemblyName);
      if (assembly == null)
        return null;

      // Pulling the resource name up by one level, from "class.resource" to "class" and "resource".
      int lastDotIndex = resourceName.LastIndexOf('.');
      // Splits at the last dot: "Ns.Strings.Title" gives type "Ns.Strings" and member "Title". A
      // name with no dot, or only a leading one, returns null.
      if (lastDotIndex <= 0)
        return null;

      string fullName = resourceName.Substring(0, lastDotIndex);
      string simpleName = resourceName.Substring(lastDotIndex + 1);

      // Pulling the type out of the assembly.
      Type resSource = assembly.GetType(fullName, false, false);
      if (resSource == null)
        return null;

      // Opening a specified attribute for type <resSource>.
      StringResourceAttribute strResAttribute = new StringResourceAttribute(resSource, simpleName);

      // The value comes from a StringResourceAttribute built for the type and member. A type that
      // is not found (case-sensitive, no throw) returns null earlier.
      return strResAttribute.GetValue();
    }

    /// <summary>
    /// Returns the first manifest resource whose name ends with name, in manifest order, so a short
    /// suffix can match an unintended resource. Returns null if none match.
    /// </summary>
    public static Stream FindResourceStream(Assembly resourceAssembly, string name) {
      string[] resources = resourceAssembly.GetManifestResourceNames();
      foreach (string res in resources) {
        if (res.EndsWith(name))
          return resourceAssembly.GetManifestResourceStream(res);
      }
      return null;
    }

    /// <summary>
    /// Returns true for any non-empty keyword, even when help is unavailable and only a warning is
    /// shown.
    /// </summary>
    public static bool ShowHelpFromF1Keyword(string keyword) {
      if (String.IsNullOrEmpty(keyword))
        return false;
      if (ServiceManager.Help != null) {
        ServiceManager.Help.ShowHelpFromF1Keyword(keyword);
      }
      else {
        ServiceManager.Messages.ShowWarning(ServiceManager.Windows.DialogOwner, UtilsSR.DocumentationNotAvailable);
      }
      return true;
    }

    /// <summary>
    /// Counts set bits across all 32 positions and fails on the second. 4 gives true, 6 false, 0
    /// false. int.MinValue gives true, because the mask reaches the sign bit at the last step.
    /// </summary>
    public static bool HasSingleEnumValue(int enumeration) {
      bool hasValue = false;
      int i = 0;
      int mask = 0x00000001;
      while (i < 32) {
        if ((enumeration & mask) == mask) {
          if (hasValue)
            return false;
          hasValue = true;
        }
        i++;
        mask <<= 1;
      }
      return hasValue;
    }

    /// <summary>
    /// Replaces some special characters by escape sequence.
    /// </summary>
    /// <param name="builder">StringBuilder object with escaped string as result value.</param>
    public static StringBuilder EscapeString(string stringToEscape, StringBuilder builder) {
      // A null builder is replaced by a new one sized to the input. The StringWriter appends to
      // the given builder, so existing content is kept.
      if (builder == null)
        builder = new StringBuilder(stringToEscape.Length);

      using (StringWriter writer = new StringWriter(builder)) {
        EscapeString(stringToEscape, writer);
      }
      return builder;
    }

    /// <summary>
    /// Replaces some special characters by escape sequence.
    /// </summary>
    /// <param name="writer">TextWriter object with escaped string has written.</param>
    public static void EscapeString(string stringToEscape, TextWriter writer) {
      // NUL, tab, CR, LF and backslash become two-char backslash escapes, and a single quote is
      // doubled. Example: "it's" followed by a newline becomes "it''s\n" with a literal
      // backslash-n. Every other char is written as is.
      for (int i = 0; i < stringToEscape.Length; i++) {
        char c = stringToEscape[i];
        bool escaped;
        switch (c) {
          case '\0':
          case '\t':
          case '\n':
          case '\r':
          case '\'':
          case '\\':
            escaped = true;
            break;
          default:
            escaped = false;
            writer.Write(c);
            break;
        }
        if (escaped) {
          switch (c) {
            case '\0':
              writer.Write(@"\0");
              break;
            case '\'':
              writer.Write(@"''");
              break;
            case '\t':
              writer.Write(@"\t");
              break;
            case '\r':
              writer.Write(@"\r");
              break;
            case '\n':
              writer.Write(@"\n");
              break;
            case '\\':
              writer.Write(@"\\");
              break;
          }
        }
      }
    }

    public static string EscapeString(string stringToEscape) {
      // Uses the StringBuilder overload with a fresh builder.
      return EscapeString(stringToEscape, (StringBuilder)null).ToString();
    }

    /// <summary>
    /// Returns byte array with escaped characters inserted.
    /// </summary>
    public static byte[] EscapeString(byte[] bytesToEscape) {
      // Applies the same mapping as the string version to single byte values; all other bytes are
      // copied unchanged.
      List<byte> result = new List<byte>(bytesToEscape.Length);
      for (int i = 0; i < bytesToEscape.Length; i++) {
        byte b = bytesToEscape[i];
        switch (b) {
          case 0:
            result.Add((byte)'\\');
            result.Add((byte)'0');
            break;
          case (byte)'\n':
            result.Add((byte)'\\');
            result.Add((byte)'n');
            break;
          case (byte)'\r':
            result.Add((byte)'\\');
            result.Add((byte)'r');
            break;
          case (byte)'\t':
            result.Add((byte)'\\');
            result.Add((byte)'t');
            break;
          case (byte)'\\':
            result.Add((byte)'\\');
            result.Add((byte)'\\');
            break;
          case (byte)'\'':
            result.Add((byte)'\'');
            result.Add((byte)'\'');
            break;
          default:
            result.Add(b);
            break;
        }
      }
      return result.ToArray();
    }
    /// <summary>
    /// Rebuilds the message in the way to break too long string into smaller parts. All new lines are preserved.
    /// </summary>
    public static string RebuildMessage(string message, int maxSymbolsPerLine) {
      // replace all "\r\n" strings to be "\n" string
      string result = message.Replace(Environment.NewLine, "\n");

      // Windows line breaks were first collapsed to '\n', so splitting on '\n' gives the logical
      // lines. A lone '\r' stays inside its line.
      StringCollection lines = new StringCollection();
      int pos = result.IndexOf('\n', 0);
      int startPos = 0;

      // split the string by lines
      while (pos != -1) {
        string line = result.Substring(startPos, pos - startPos);
        lines.Add(line);
        startPos = pos + 1;
        pos = result.IndexOf('\n', startPos);
      }

      // take the last part of the text if string does not contain a warp character
      if (result.Length - startPos > 0) {
        string lastPart = result.Substring(startPos, result.Length - startPos);
        lines.Add(lastPart);
      }

      for (int i = 0; i < lines.Count; i++) {
        string line = lines[i];
        // process the line if its length is greater than maximum required length
        if (line.Length > maxSymbolsPerLine) {
          // idealBreak is the last space seen since ctDelta, the start of the current output line.
          // When a space or the last char lies at or beyond ctDelta + maxSymbolsPerLine, that
          // space is replaced by NewLine. Example with limit 5: "aaa bbb ccc" breaks at index 3,
          // then at the next space, giving "aaa", "bbb", "ccc" on three lines.
          int idealBreak = -1;
          int ctDelta = 0;
          for (int ct = 0; ct < line.Length; ct++) {
            bool lastChar = ct == line.Length - 1;
            // find a whitespace character
            if (line[ct] == ' ' || lastChar) { 
              // Have we got a candidate for breaking the string ?
              if (ct >= ctDelta + maxSymbolsPerLine) {

                // Is this just the first word ?
                if (idealBreak == -1) {
                    // When no earlier space exists in the segment, a word longer than the limit is
                    // broken at the space that ends it. When it runs to the end of the line, the
                    // line is left unbroken.
                    if (line[ct] != ' ')
                        break;
                    idealBreak = ct;
                }

                // The "word" was to long. :(
                line = line.Remove(idealBreak, 1);
                line = line.Insert(idealBreak, Environment.NewLine);

                // Leave now in we arrived at the last position.
                if (lastChar)
                     break;

                // We are not at the last position.
                ct = idealBreak + 1 + Environment.NewLine.Length;
                // Scanning resumes past the inserted NewLine, which is one char longer than the
                // removed space, and the next segment is measured from ctDelta.
                idealBreak = -1;
                ctDelta = ct;
              }
              else {
                // The string is breakable.
                idealBreak = ct;
              }
            }
          }

          lines[i] = line;
        }
      }

      // Lines are rejoined with NewLine, so any lone '\n' in the input comes back as NewLine.
      StringBuilder resultString = new StringBuilder(message.Length);
      for (int i = 0; i < lines.Count; i++) {
        resultString.Append(lines[i]);
        if (i < lines.Count - 1)
          resultString.Append(Environment.NewLine);
      }

      return resultString.ToString();
    }
    /// <summary>
    /// Determines whether text contains line breaks of single \r or \n character (the system expects "\r\n").
    /// </summary>
    /// <returns>True if contains line break characters other then "\r\n".</returns>
    public static bool HasInvalidNewLines(string str) {
      // Returns true on the first CR not followed by LF, or LF not preceded by CR. "a\r\nb" gives
      // false; "a\n" and "\n\r" give true.
      const char N = '\n';
      const char R = '\r';

      for (int i = 0; i < str.Length; i++) {
        if (str[i] == R) {
          if (i == str.Length - 1 || str[i + 1] != N)
            return true;
        }
        else if (str[i] == N) {
          if (i == 0 || str[i - 1] != R)
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Returns text with line breaks changed to "\r\n" characters (if text contains " \n" or "\r ").
    /// </summary>
    /// <returns>Input text if all line breaks were valid, else returns new string. </returns>
    public static string ValidateNewLines(string str) {
      // Valid text is returned as the same instance without copying.
      if (!HasInvalidNewLines(str))
        return str;

      const char N = '\n';
      const char R = '\r';
      StringBuilder builder = new StringBuilder(str.Length);
      for (int i = 0; i < str.Length; i++) {
        // A CR is inserted before each bare LF and an LF after each bare CR. "a\nb\rc" becomes
        // "a\r\nb\r\nc", and "\n\r" becomes "\r\n\r\n".
        if (str[i] == N) {
          if (i == 0 || str[i - 1] != R)
            builder.Append(R);
        }

        builder.Append(str[i]);

        if (str[i] == R) {
          if (i == str.Length - 1 || str[i + 1] != N)
            builder.Append(N);
        }
      }

      return builder.ToString();
    }

    public static bool CompareMonikers(string m1, string m2) {
      bool isFile1 = ServiceManager.Documents.IsFileDocument(m1);
      bool isFile2 = ServiceManager.Documents.IsFileDocument(m2);
      // Case is ignored only when both monikers are file documents; any other moniker is compared
      // exactly.
      var stringComparison = isFile1 && isFile2 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

      return string.Equals(m1, m2, stringComparison);
    }

    /// <summary>
    /// Runs the action only if the service lookup returns an instance, and reports whether it ran.
    /// </summary>
    public static bool DoIfServiceCreated<TService>(Action<TService> actionDelegate) where TService : class {
      var service = ServiceManager.TryGetService<TService>();
      if (service != null) {
        actionDelegate(service);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Tries suffixes 1, 2, 3… without limit. With genSubFolder, the first nameBase+i folder that
    /// does not exist is chosen, and the result is path\nameBase{i}\nameBase{i} plus extension,
    /// without checking for the file. For example, if Project1 exists, "C:\Work" gives
    /// "C:\Work\Project2\Project2.proj".
    /// </summary>
    public static string GenerateProjectPath(string nameBase, string extension, string path, bool genSubFolder) {
      int i = 1;
      while (true) {
        string folder = Path.Combine(path, nameBase + i);
        if (genSubFolder) {
          if (Directory.Exists(folder)) {
            if (Directory.Exists(folder)) {
              i++;
              continue;
            }
          }
          folder = folder + @"\" + nameBase + i;
        }

        folder += extension;
        // Without genSubFolder, the result is path\nameBase{i} plus extension for the first i
        // whose file does not exist.
        if (genSubFolder || !File.Exists(folder)) {
          path = folder;
          break;
        }

        i++;
      }
      return path;
    }

    /// <summary>
    /// Both arguments are required; null throws ArgumentNullException.
    /// </summary>
    public static string CommentString(string message, string commentStartString) {
      if (message == null)
        throw new ArgumentNullException("message");

      if (commentStartString == null)
        throw new ArgumentNullException("commentStartString");

      StringBuilder str = new StringBuilder(message);
      // Empty input stays empty, with no prefix.
      if (str.Length > 0)
        str.Insert(0, commentStartString);

      // All CRs are removed first, so every line ending, CRLF or bare LF, becomes one CRLF
      // followed by the prefix. "a\r\nb" with "// " gives "// a\r\n// b", and a trailing newline
      // yields a final line holding only the prefix.
      string replace = "\r\n" + commentStartString;
      str.Replace("\r", "");
      str.Replace("\n", replace);

      return str.ToString();
    }

    public static string ToBase64(string text) {
      // Text is encoded as UTF-8 before conversion; FromBase64 reverses this and throws
      // FormatException on invalid input.
      return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    public static string FromBase64(string text) {
      return Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }

    /// <summary>
    /// The hash is the first four bytes of the SHA-1 digest of the UTF-8 text, read by BitConverter
    /// in machine byte order, so it depends only on the text.
    /// </summary>
    public static int GetSHA1HashCode(string text) {
      using (var sha1 = SHA1.Create()) {
        var bytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(text));
        return BitConverter.ToInt32(bytes, 0);
      }
    }

    /// <summary>
    /// Plain char-by-char search from startIndex. It returns -1 when target is longer than what
    /// remains, and startIndex itself for an empty target within range.
    /// </summary>
    public static int IndexOf(StringBuilder stringBuilder, int startIndex, string target) {
      for (int i = startIndex; i <= stringBuilder.Length - target.Length; i++) {
        int j = 0;
        for (; j < target.Length; j++)
          if (stringBuilder[i + j] != target[j])
            break;
        if (j == target.Length)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Returns the text from the first char not in trimChars, or empty when every char is in the
    /// set. The builder itself is not modified.
    /// </summary>
    public static string TrimStart(StringBuilder stringBuilder, char[] trimChars) {
      for (int i = 0; i < stringBuilder.Length; i++) {
        char ch = stringBuilder[i];
        int j = 0;
        for (; j < trimChars.Length; j++)
          if (ch == trimChars[j])
            break;
        if (j == trimChars.Length)
          return stringBuilder.ToString(i, stringBuilder.Length - i);
      }
      return string.Empty;
    }

    /// <summary>
    /// Outside single-quoted sections, '/', ':' and '-' are wrapped in quotes so format strings
    /// treat them as literals, and a backslash is doubled. Example: "dd/MM/yyyy" becomes
    /// "dd'/'MM'/'yyyy".
    /// </summary>
    public static string ValidateDateTimeFormat(string dateTime) {

      bool changeByPoint = false;
      char[] newDatetime = null;
      int j = 0;
      // i indexes the input and j the output; j runs ahead by two for each quoted separator and by
      // one for each doubled backslash.
      for (int i = 0; i < dateTime.Length; i++, j++) {

        char c = dateTime[i];
        // Quote chars toggle literal mode and are copied unchanged, so quoted text is never
        // modified.
        if (c == '\'') {
          changeByPoint = !changeByPoint;
          if (newDatetime != null)
            newDatetime[j] = c;
          continue;
        }

        if (!changeByPoint && (c == '/' || c == ':' || c == '-' || c == '\\')) {

          // The output buffer is created at the first change. Up to that point j equals i, so
          // copying the first i input chars lines up. Three times the input length covers the
          // worst case of every char being expanded.
          if (newDatetime == null) {
            newDatetime = new char[dateTime.Length * 3];
            dateTime.CopyTo(0, newDatetime, 0, i);
          }

          if (c == '\\') {
            newDatetime[j++] = '\\';
            newDatetime[j] = '\\';
            continue;
          }
         
          newDatetime[j++] = '\'';
          newDatetime[j++] = c;
          newDatetime[j] = '\'';
          continue;
        }

        // Before the first change nothing is copied; the unchanged prefix is taken from the input
        // when the buffer is created.
        if (newDatetime != null)
          newDatetime[j] = c;
      }

      if (newDatetime != null)
        return new string(newDatetime, 0, j);
      return dateTime;
    }

    /// <summary>
    /// The serializer is built from the runtime type of item, so a null item throws.
    /// </summary>
    public static void Serialize(XmlTextWriter writer, object item) {
      XmlSerializer ser = new XmlSerializer(item.GetType());
      ser.Serialize(writer, item);
    }

    /// <summary>
    /// Returns an object that the caller must cast to type.
    /// </summary>
    public static Object Deserialize(XmlReader reader, Type type) {
      XmlSerializer ser = new XmlSerializer(type);
      return ser.Deserialize(reader);
    }

    /// <summary>
    /// Cuts the string at the first NUL char; strings without one are returned unchanged.
    /// </summary>
    internal static string TrimAtNullChar(string value) {
      int index = value.IndexOf('\0');
      if (index >= 0)
        return value.Substring(0, index);
      return value;
    }

    /// <summary>
    /// Returns true whenever instance is a T, even if whatToDo is null. whatToDoElse receives the
    /// instance, which may be null, when the cast fails.
    /// </summary>
    public static bool DoIfImplements<T>(object instance, Action<T> whatToDo, Action<object> whatToDoElse = null) where T : class {
      T target = instance as T;
      if (target != null) {
        if (whatToDo != null)
          whatToDo(target);
        return true;
      }

      if (whatToDoElse != null)
        whatToDoElse(instance);
      return false;
    }

    /// <summary>
    /// Extension method; def is returned for null or non-T instances, and func must be non-null
    /// only when the cast succeeds.
    /// </summary>
    public static TRet ReturnIfImplements<T, TRet>(this object instance, Func<T, TRet> func, TRet def = default(TRet)) where T : class {
      T target = instance as T;
      if (target != null)
        return func(target);
      return def;
    }

    /// <summary>
    /// Same suffix match as FindResourceStream, but a null or empty name returns null instead of
    /// matching a resource.
    /// </summary>
    private static Stream GetResourceStream(Assembly assembly, string resName) {
      if (string.IsNullOrEmpty(resName))
        return null;

      foreach (string res in assembly.GetManifestResourceNames()) {
        if (res.EndsWith(resName))
          return assembly.GetManifestResourceStream(res);
      }
      return null;
    }

    public static void SetSelectedObjects(ref ArrayList selectedObjects, object selection, bool addAsCollection) {
      // Selecting the single object already selected leaves the list untouched.
      if (!addAsCollection && selectedObjects != null && selectedObjects.Count == 1 && selectedObjects[0] == selection)
        return;

      // An existing list is cleared and reused, so other holders of the same ArrayList see the new
      // contents. A null selection leaves it empty, not null.
      if (selectedObjects != null)
        selectedObjects.Clear();

      if (selection != null) {
        if (selectedObjects == null)
          selectedObjects = new ArrayList();

        // With addAsCollection, a selection that is not an ICollection gives AddRange a null
        // argument, which ArrayList rejects with ArgumentNullException.
        if (addAsCollection)
          selectedObjects.AddRange(selection as ICollection);
        else
          selectedObjects.Add(selection);
      }
    }

    public static bool CanPasteDataFromClipboard(params string[] dataFormats) {
      Guard.ArgumentNotNull(dataFormats, "dataFormats");
      // On Windows NT with a major version of 10 or higher, true is returned without checking any
      // format.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 10)
        return true;

      // On older systems, returns true if any listed format is on the clipboard; errors for a
      // single format are ignored. An empty format list gives false.
      foreach (string format in dataFormats) {
        try {
          if (Clipboard.ContainsData(format))
            return true;
        }
        catch {
        }
      }
      return false;
    }

    public static void SendToClipboard(StringBuilder text) {
      // StringBuilder.Replace changes the caller's builder in place, so its NUL chars stay
      // replaced with spaces after the call.
      SetUnicodeTextToClipboard(text.Replace("\0", " ").ToString());
    }

    public static void SendToClipboard(string text) {
      // NUL chars are replaced with spaces before the text is placed on the clipboard.
      SetUnicodeTextToClipboard(text.Replace("\0", " "));
    }

    public static bool DiagnosticAllowed() {
      // Diagnostics are allowed only when the "Autotest" feature is available.
      return ServiceManager.Features.IsAvailable("Autotest");
    }

    private static void SetUnicodeTextToClipboard(string text) {
      try {
        // Busy-clipboard and thread-state errors are ignored. Empty text is rejected by
        // Clipboard.SetText with ArgumentNullException, which is not caught here.
        Clipboard.SetText(text, TextDataFormat.UnicodeText);
      }
      catch (ExternalException) {
      }
      catch (ThreadStateException) {
      }
    }
  }
}
