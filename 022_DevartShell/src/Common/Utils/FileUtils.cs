using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// File and folder helpers of the shell.
  /// </summary>
  public static class FileUtils
  {
    /// <summary>
    /// baseFileName + extension when no such file exists, otherwise baseFileName + n + extension
    /// with the smallest n (1, 2, ...) that names no file.
    /// </summary>
    public static string GetUniqueFileName(string baseFileName, string extension)
    {
      string fileName = baseFileName + extension;
      for (int i = 1; File.Exists(fileName) || Directory.Exists(fileName); i++)
        fileName = baseFileName + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + extension;
      return fileName;
    }

    /// <summary>
    /// A name of a file that does not exist yet in the temporary folder, ending with extension.
    /// </summary>
    public static string GetUniqueFileNameInTempDirectory(string extension)
    {
      return GetUniqueFileName(Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName())), extension);
    }

    /// <summary>
    /// Encoding of a text file from its byte order mark; without one, the system's default
    /// (ANSI) encoding.
    /// </summary>
    public static Encoding GetFileEncoding(string fileName)
    {
      using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        return GetEncoding(stream);
    }

    /// <summary>
    /// Encoding of a stream from the byte order mark at its current position; a seekable stream is set back to where it
    /// was.
    /// </summary>
    public static Encoding GetEncoding(Stream stream)
    {
      long position = stream.CanSeek ? stream.Position : 0;
      byte[] bom = new byte[4];
      int read = 0, count;
      while (read < bom.Length && (count = stream.Read(bom, read, bom.Length - read)) > 0)
        read += count;
      if (stream.CanSeek)
        stream.Position = position;
      Array.Resize(ref bom, read);
      return GetEncoding(bom);
    }

    /// <summary>Encoding named by the byte order mark at the start of bom; without one, the system's default (ANSI).</summary>
    public static Encoding GetEncoding(byte[] bom)
    {
      int read = bom.Length;
      if (read >= 4 && bom[0] == 0xFF && bom[1] == 0xFE && bom[2] == 0 && bom[3] == 0)
        return Encoding.UTF32;
      if (read >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
        return Encoding.UTF8;
      if (read >= 2 && bom[0] == 0xFF && bom[1] == 0xFE)
        return Encoding.Unicode;
      if (read >= 2 && bom[0] == 0xFE && bom[1] == 0xFF)
        return Encoding.BigEndianUnicode;
      return Encoding.Default;
    }

    /// <summary>The name with each character that a file name may not hold replaced by '_'.</summary>
    public static string ValidateDocumentName(string name)
    {
      if (string.IsNullOrEmpty(name))
        return name;
      char[] invalid = Path.GetInvalidFileNameChars();
      return new string(name.Select(c => Array.IndexOf(invalid, c) >= 0 ? '_' : c).ToArray());
    }

    /// <summary>Splits a path into its folder (empty when it has none) and its file name.</summary>
    public static void DecomposePath(string path, out string directory, out string name)
    {
      directory = string.IsNullOrEmpty(path) ? string.Empty : Path.GetDirectoryName(path) ?? string.Empty;
      name = string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileName(path);
    }

    /// <summary>The absolute path of a path that may hold environment variables or be relative to the current folder.</summary>
    public static string GetFullPhysicalPath(string path)
    {
      return Path.GetFullPath(Environment.ExpandEnvironmentVariables(path));
    }

    /// <summary>The absolute path of fileName in folder.</summary>
    public static string GetFullPhysicalPath(string folder, string fileName)
    {
      return Path.Combine(GetFullPhysicalPath(folder), fileName);
    }

    public static void ClearReadOnlyAttribute(string fileName)
    {
      FileAttributes attributes = File.GetAttributes(fileName);
      if ((attributes & FileAttributes.ReadOnly) != 0)
        File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
    }

    /// <summary>
    /// Whether name can be the name of a folder: not empty, not only dots or spaces, and without
    /// invalid file name characters. When it cannot and throwException is set, a MessageException
    /// with errorMessage is thrown.
    /// </summary>
    public static bool IsDirectoryNameValid(string name, bool throwException, string errorMessage)
    {
      bool valid = !string.IsNullOrEmpty(name) && name.Trim(' ', '.').Length > 0
        && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
      if (!valid && throwException)
        throw new MessageException(errorMessage);
      return valid;
    }

    /// <summary>
    /// Whether the file is an XML file (by its extension), which is opened with the default
    /// document factory.
    /// </summary>
    public static bool IsSytaTorXmlFile(string fileName)
    {
      return !string.IsNullOrEmpty(fileName)
        && string.Equals(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase);
    }

    // Members the shell controls (024) use.

    /// <summary>The printable characters a file name (or, with forFolder, a path) cannot hold, separated by spaces.</summary>
    public static string GetInvalidCharsString(bool forFolder)
    {
      char[] chars = forFolder ? Path.GetInvalidPathChars() : Path.GetInvalidFileNameChars();
      return string.Join(" ", chars.Where(c => c >= ' ').Select(c => c.ToString()).ToArray());
    }

    /// <summary>The encodings the system knows, sorted by display name when sorted is set.</summary>
    public static List<EncodingInfo> GetSystemEncodings(bool sorted)
    {
      List<EncodingInfo> result = new List<EncodingInfo>(Encoding.GetEncodings());
      if (sorted)
        result.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture));
      return result;
    }

    /// <summary>
    /// Checks a file path for a save or open dialog: a relative name is put under defaultDirectory
    /// when one is given; invalid characters, a missing folder (with ValidateFolderPath) and a
    /// missing file (with CheckFileExist) are reported; an existing file gives FileExists.
    /// </summary>
    public static ValidatePathResult ValidatePath(ref string fileName, string defaultDirectory, ValidatePathOptions options, System.Windows.Forms.IWin32Window owner)
    {
      if (string.IsNullOrEmpty(fileName))
        return (options & ValidatePathOptions.AllowEmptyFileName) != 0 ? ValidatePathResult.Success : ValidatePathResult.InvalidFileName;
      string name = Path.GetFileName(fileName);
      string folder = fileName.Substring(0, fileName.Length - name.Length);
      if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        return ValidatePathResult.InvalidFileNameChars;
      if (folder.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        return ValidatePathResult.InvalidFolderNameChars;
      if (!Path.IsPathRooted(fileName) && !string.IsNullOrEmpty(defaultDirectory))
        fileName = Path.Combine(defaultDirectory, fileName);
      string directory = Path.GetDirectoryName(fileName);
      if ((options & ValidatePathOptions.ValidateFolderPath) != 0 && !string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
        return ValidatePathResult.FolderNotExist;
      if (File.Exists(fileName))
        return ValidatePathResult.FileExists;
      if ((options & ValidatePathOptions.CheckFileExist) != 0)
        return ValidatePathResult.FileNotExists;
      return ValidatePathResult.Success;
    }

    // Members the execution history (012) uses; the Try methods report failure instead of throwing.

    public static void CreateFolderIfNotExist(string folder)
    {
      if (!Directory.Exists(folder))
        Directory.CreateDirectory(folder);
    }

    /// <summary>
    /// The text with each of the given characters replaced by replacement.
    /// </summary>
    public static string ReplaceInvalidCharacters(string text, char[] invalidCharacters, string replacement)
    {
      foreach (char c in invalidCharacters)
        text = text.Replace(c.ToString(), replacement);
      return text;
    }

    public static bool TryDeleteFile(string fileName)
    {
      try
      {
        if (File.Exists(fileName))
          File.Delete(fileName);
        return true;
      }
      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
      {
        Tracer.WriteException(ex);
        return false;
      }
    }

    /// <summary>
    /// Moves the file when it exists and the target doesn't; false when it could not.
    /// </summary>
    public static bool TryMoveFile(string fromFileName, string toFileName)
    {
      try
      {
        if (!File.Exists(fromFileName) || File.Exists(toFileName) || string.Equals(Path.GetFullPath(fromFileName), Path.GetFullPath(toFileName), StringComparison.OrdinalIgnoreCase))
          return false;
        CreateFolderIfNotExist(Path.GetDirectoryName(toFileName));
        File.Move(fromFileName, toFileName);
        return true;
      }
      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
      {
        Tracer.WriteException(ex);
        return false;
      }
    }

    // Temporary folders that the data import (005) writes its work files and scripts to.

    /// <summary>The user's temporary folder, made first when create is set and it is missing.</summary>
    public static string GetTempFolderPath(bool create)
    {
      string folder = Path.GetTempPath();
      if (create)
        CreateFolderIfNotExist(folder);
      return folder;
    }

    /// <summary>A new, empty folder in the user's temporary folder.</summary>
    public static string GenerateTempDirectoryPath()
    {
      string folder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
      Directory.CreateDirectory(folder);
      return folder;
    }

    /// <summary>
    /// The program the system opens files of the extension (".txt") with, from the registry's class of the extension;
    /// null where none is registered (or there is no such registry).
    /// </summary>
    public static string GetAssociatedProgram(string extension)
    {
      try
      {
        string progId;
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
          progId = key?.GetValue(null) as string;
        if (string.IsNullOrEmpty(progId))
          return null;
        string command;
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command"))
          command = key?.GetValue(null) as string;
        if (string.IsNullOrEmpty(command))
          return null;
        command = Environment.ExpandEnvironmentVariables(command.Trim());
        if (command.StartsWith("\""))
          return command.Substring(1, command.IndexOf('"', 1) - 1);
        int space = command.IndexOf(' ');
        return space < 0 ? command : command.Substring(0, space);
      }
      catch (Exception ex) when (ex is System.Security.SecurityException || ex is IOException || ex is UnauthorizedAccessException)
      {
        return null;
      }
    }

    /// <summary>The extension of a file name as the data import wizard (005) compares it with its format's: without the dot.</summary>
    public static string GetExtension(string fileName)
    {
      return Path.GetExtension(fileName).TrimStart('.');
    }

    /// <summary>
    /// A path relative to <paramref name="basePath"/> made absolute (020's export puts its log beside its script);
    /// an absolute or empty path is answered as it is.
    /// </summary>
    public static string EvaluateAbsolutePath(string basePath, string path)
    {
      if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
        return path;
      return Path.GetFullPath(Path.Combine(basePath ?? string.Empty, path));
    }

    /// <summary>
    /// The size of a file in megabytes, rounded up (Execute Script offers to open a script of up to 50 in the editor);
    /// 0 for a file that isn't there.
    /// </summary>
    public static long GetFileLength(string fileName)
    {
      FileInfo info = new FileInfo(fileName);
      if (!info.Exists)
        return 0;
      return (info.Length + 1024 * 1024 - 1) / (1024 * 1024);
    }
  }
}
