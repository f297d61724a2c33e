/*
 * Answers the shell's IErrorHandler questions for data export and import: only Google API
 * exceptions count as message exceptions, and every other question gets a fixed false, null or
 * empty reply.
 */
using Devart.Shell;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Devart.SytaTor.DataExportImport
{
    internal class DataExportImportExceptionHandler : IErrorHandler
    {
        public void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender, IProductInfo productInfo, ErrorReportData errorReportData)
        {
        }

        public string GetCustomMessage(Exception e)
        {
            return null;
        }

        public bool IsFatalException(object sender, Exception ex)
        {
            return false;
        }

        public bool IsMessageException(object sender, Exception ex)
        {
            // A GoogleApiException or any subclass of it matches; the is-check yields false for a
            // null exception and for every other type.
            return ex is global::Google.GoogleApiException;
        }

        public bool ShouldShowMessageException(object sender, Exception ex)
        {
            return false;
        }

        public bool ShouldSuppressException(object sender, Exception ex)
        {
            return false;
        }

        public bool ShouldTrackMessages(global::System.Windows.Forms.Control control)
        {
            return false;
        }
    }
}
