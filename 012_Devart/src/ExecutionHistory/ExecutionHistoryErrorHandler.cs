/*
 * Adds execution history details to shell error reports. For the feature-state section only, it
 * writes the current option values and lists the files in the history folder with their sizes in
 * bytes. It also marks ExecutionHistoryException and its subclasses as message exceptions to show,
 * and returns neutral answers for the other handler queries.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using static Devart.Shell.ServiceManager;

namespace ExecutionHistory
{
    internal class ExecutionHistoryErrorHandler : IErrorHandler
    {
        public void AddErrorReportText(ErrorReportInfoType errorReportInfoType, StringBuilder text,
            object sender, IProductInfo productInfo, ErrorReportData exceptionData)
        {
            // Every other report section is left untouched.
            if (errorReportInfoType != ErrorReportInfoType.FeatureStates)
            {
                return;
            }

            // Reads from a clone of the option group.
            var options = (IExecutionHistoryOptions) Options.GetOptionGroup("ExecutionHistoryOptions").Clone();

            text.AppendLine();
            text.AppendLine("=========================");
            text.AppendLine("Execution History");
            text.AppendLine("=========================");
            text.AppendLine($"Store queries: {options.StoreExecutedQueries}");
            // The units printed here are days for both intervals and KB for the script size.
            text.AppendLine($"Store period : {options.StoreInterval} (days)");
            text.AppendLine($"Available period : {options.AvailableInterval} (days)");
            text.AppendLine("Folder: " + options.FolderToStore);
            text.AppendLine($"Max script size: {options.MaxScriptSizeToStore} (KB)");
            text.AppendLine($"Initial interval: {options.InitialTimeInterval}");

            text.AppendLine("History folder content:");
            // A failure to resolve the folder or list its files is written into the report instead
            // of thrown, so the report is still produced.
            try
            {
                var folderFullPath = FileUtils.GetFullPhysicalPath(options.FolderToStore);
                // Lists only the folder's top-level files; subfolders are not walked.
                var filenames = Directory.GetFiles(folderFullPath);
                foreach (var filename in filenames)
                {
                    var fileInfo = new FileInfo(filename);
                    text.AppendLine($"{filename} ({fileInfo.Length} B)");
                }
            }
            catch (System.Exception exception)
            {
                text.AppendLine("Exception during files gathering:" + exception.Message);
                text.AppendLine(exception.StackTrace);
            }
        }

        /// <summary>
        /// Returning null gives no custom message and no product info for the exception.
        /// </summary>
        public string GetCustomMessage(System.Exception exception)
        {
            return null;
        }

        public IProductInfo GetErrorProductInfo(object sender, System.Exception exception)
        {
            return null;
        }

        public bool IsFatalException(object sender, System.Exception exception)
        {
            return false;
        }

        public bool IsMessageException(object sender, System.Exception exception)
        {
            // Covers ExecutionHistoryFaultException and ExecutionHistoryMessageException as well,
            // since both derive from ExecutionHistoryException.
            return exception is ExecutionHistoryException;
        }

        public bool ShouldShowMessageException(object sender, System.Exception exception)
        {
            return exception is ExecutionHistoryException;
        }

        public bool ShouldSuppressException(object sender, System.Exception exception)
        {
            return false;
        }

        public bool IsControlExcluded(Control owner)
        {
            return false;
        }
    }
}
