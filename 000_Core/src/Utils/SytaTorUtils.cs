using Devart.Shell;
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Data;
using Devart.SytaTor.Data;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Devart.SytaTor
{
  /// <summary>
  /// Helpers the parts share: the current connection, options, shortcuts, script headers, schema values, files.
  /// </summary>
  public static partial class SytaTorUtils
  {
    /// <summary>
    /// The connection of the active document (its document, or its active view, holding a connection support);
    /// with <paramref name="anyWindow"/>, of the active window's hosted control too. Null when none has one.
    /// </summary>
    public static IDataConnection GetCurrentConnection(bool anyWindow)
    {
      IWindowService windows = ServiceManager.Windows;
      if (windows == null)
        return null;
      IDocumentWindow document = windows.ActiveDocumentWindow as IDocumentWindow;
      object holder = document?.Document as IDataConnectionSupport ?? (object)(document?.ActiveView as IDataConnectionSupport);
      if (holder == null && anyWindow)
        holder = (windows.ActiveWindow as IToolWindow)?.HostedControl as IDataConnectionSupport;
      return (holder as IDataConnectionSupport)?.DataConnection;
    }

    /// <summary>The option's value in the group; the default when there is no group or the group has no such option.</summary>
    public static T GetOptionValue<T>(IOptionGroup options, string optionName, T defaultValue)
    {
      if (options == null || !options.IsOptionSupported(optionName))
        return defaultValue;
      return options.GetValue<T>(optionName);
    }

    /// <summary>Runs the action unless it is already running (the flag is set while it runs), so it does not re-enter itself.</summary>
    public static void DoOnce(ref bool running, Action action)
    {
      if (running)
        return;
      running = true;
      try
      {
        action();
      }
      finally
      {
        running = false;
      }
    }

    /// <summary>
    /// The text of the command's shortcut in the shortcut context of the active scheme (as a tool bar shows it);
    /// null when the context has none.
    /// </summary>
    public static string GetShortcut(string contextName, ICommand command)
    {
      IShortcutManager shortcutManager = ServiceManager.TryGetService<IShortcutManager>();
      IShortcutTable table = shortcutManager?.ActiveScheme?.ShortcutTables[contextName];
      IShortcutTableEntry entry = table?.FindEntry(command);
      return entry == null ? null : new BarShortcut((Keys)entry.FirstKey, (Keys)entry.SecondKey).ToString();
    }

    /// <summary>
    /// The comment lines a generated script starts with: the database and server version of the
    /// connection, and with <paramref name="includeDate"/> the time it was written. Empty without a connection.
    /// </summary>
    public static string GenerateScriptHeader(IDataConnectionSupport connectionSupport, bool includeDate)
    {
      if (connectionSupport == null)
        return string.Empty;
      StringBuilder header = new StringBuilder();
      if (includeDate)
        header.AppendFormat(CultureInfo.InvariantCulture, "-- Script date {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now).AppendLine();
      if (connectionSupport.ServerInformation != null)
        header.AppendFormat(CultureInfo.InvariantCulture, "-- Server version: {0}", connectionSupport.ServerInformation.ServerVersionNumber).AppendLine();
      if (!string.IsNullOrEmpty(connectionSupport.Database))
        header.AppendFormat(CultureInfo.InvariantCulture, "-- Database: {0}", connectionSupport.Database).AppendLine();
      return header.ToString();
    }

    /// <summary>An object's name as one line of a script comment: line breaks become spaces, the ends are trimmed.</summary>
    public static string TrimObjectName(string name)
    {
      return name == null ? null : new string(name.Select(c => c == '\r' || c == '\n' ? ' ' : c).ToArray()).Trim();
    }

    /// <summary>The image id of an object type. The host's object-type images and their ids are not among these files:
    /// every type gets -1, which the image repository gives back as no image.</summary>
    public static int GetImageByType(string type) => -1;

    /// <summary>The value of a schema table's column in the given row, or the default where the column is missing or null.</summary>
    public static T SafeGetSchemaValue<T>(DataTable schema, int row, string column, T defaultValue)
    {
      if (schema == null || row < 0 || row >= schema.Rows.Count || !schema.Columns.Contains(column))
        return defaultValue;
      object value = schema.Rows[row][column];
      return value is T ? (T)value : defaultValue;
    }

    // File helpers of the export wizards (the schema export calls the same).
    /// <summary>
    /// The folder a feature ("DbExportFolder" ...) writes to when the user named none: the program's folder in the user's
    /// documents.
    /// </summary>
    public static string GetFeatureDefaultPath(string featureName)
    {
      return ServiceManager.Shell.GetDirectory(ShellDirectoryType.User);
    }

    /// <summary>Throws the file system's exception when the file can't be written (an existing file is left as it is).</summary>
    public static void CheckFileWriteAccess(string fileName)
    {
      if (File.Exists(fileName))
      {
        using (File.Open(fileName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) { }
        return;
      }
      using (File.Create(fileName)) { }
      File.Delete(fileName);
    }

    /// <summary>Whether the path names a file (it has an extension); null when it is no valid path.</summary>
    public static bool? HasExtension(string path)
    {
      if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        return null;
      return Path.HasExtension(path);
    }

    /// <summary>Opens the folder in the system's file browser (the first of the files selected, where the browser can).</summary>
    public static void ShellOpenDirectory(string directory, IList<string> selectFiles)
    {
      if (selectFiles != null && selectFiles.Count > 0 && File.Exists(selectFiles[0]) && Path.DirectorySeparatorChar == '\\')
        Process.Start("explorer.exe", "/select,\"" + selectFiles[0] + "\"");
      else
        Process.Start(new ProcessStartInfo(directory) { UseShellExecute = true });
    }

    /// <summary>
    /// Asks for a file of the format (its extension) with the save dialog, starting from the file name, and writes the
    /// text to it; returns the file's name, or null when the dialog is cancelled.
    /// </summary>
    public static string SaveToFile(string text, FileFormats format, IWin32Window owner = null, string fileName = null)
    {
      string extension = format == FileFormats.Text ? "txt" : format == FileFormats.Excel ? "xls" : format == FileFormats.Excel2007 ? "xlsx" : format.ToString().ToLowerInvariant();
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
        dialog.Filter = string.Format("{0} files (*.{1})|*.{1}|All files (*.*)|*.*", format, extension);
        dialog.DefaultExt = extension;
        dialog.FileName = fileName;
        if (dialog.ShowDialog(owner) != DialogResult.OK)
          return null;
        File.WriteAllText(dialog.FileName, text, Encoding.UTF8);
        return dialog.FileName;
      }
    }
  }
}
