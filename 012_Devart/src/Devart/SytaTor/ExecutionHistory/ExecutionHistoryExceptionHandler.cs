/*
 * Error handler for the execution history feature: it appends the feature's settings and a listing
 * of its storage folder to the plugin-info part of error reports, and treats
 * EmbeddedClientException and its subclasses as message exceptions to show. The remaining hooks
 * return null or false.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.ExecutionHistory
{
  internal class ExecutionHistoryExceptionHandler : IErrorHandler
  {
    #region IErrorHandler Members

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender, IProductInfo productInfo, ErrorReportData errorReportData)
    {
      // Only the plugin-info content type gets the history section; every other content type adds
      // nothing.
      if (contentType == ErrorReportInfoType.PluginInfo)
      {
        // Works on a clone of the ExecutionHistoryOptions group; the casts sit outside the try
        // below, so a group that is not ICloneable throws InvalidCastException out of this method.
        IExecutionHistoryOptions options = (IExecutionHistoryOptions)((ICloneable)ServiceManager.Options.GetOptionGroup("ExecutionHistoryOptions")).Clone();
        text.AppendLine();
        text.AppendLine("=========================");
        text.AppendLine("Execution History");
        text.AppendLine("=========================");

        text.AppendLine(string.Format("Store queries: {0}", options.StoreExecutedQueries));
        text.AppendLine(string.Format("Store period : {0} (days)", options.StoreInterval));
        text.AppendLine(string.Format("Available period : {0} (days)", options.AvailableInterval));
        text.AppendLine("Folder: " + options.FolderToStore);
        text.AppendLine(string.Format("Max script size: {0} (KB)", options.MaxScriptSizeToStore));
        text.AppendLine(string.Format("Initial interval: {0}", options.InitialTimeInterval));

        text.AppendLine("History folder content:");
        // Folder errors, such as a missing folder or denied access, are caught and written into
        // the report with their stack trace, so the listing cannot stop the report from being
        // built.
        try
        {
          string[] files = Directory.GetFiles(FileUtils.GetFullPhysicalPath(options.FolderToStore));
          foreach (string filePath in files)
          {
            FileInfo file = new FileInfo(filePath);
            // Each top-level file gives one line, a full path followed by a size such as (2048 B);
            // subfolders are not listed.
            text.AppendLine(string.Format("{0} ({1} B)", filePath, file.Length));
          }
        }
        catch (Exception e)
        {
          text.AppendLine("Exception during files gathering:" + e.Message);
          text.AppendLine(e.StackTrace);
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetCustomMessage(Exception e)
    {
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IProductInfo GetProductInfo(object sender, Exception ex)
    {
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsFatalException(object sender, Exception ex)
    {
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMessageException(object sender, Exception ex)
    {
      // Any EmbeddedClientException, including the storage subclasses, counts as a message
      // exception; every other exception returns false.
      return ex is EmbeddedClientException;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldShowMessageException(object sender, Exception ex)
    {
      return ex is EmbeddedClientException;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldSuppressException(object sender, Exception ex)
    {
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldTrackMessages(Control control)
    {
      return false;
    }

    #endregion
  }
}
