/*
 * Supplies the shell's IErrorHandler answers for this module: no extra report text, no custom
 * message and no control handling. Its only non-default answer is to class Google API exceptions
 * as message exceptions; every other check returns false.
 */
using Devart.Shell;
using System;
using System.Text;
using System.Windows.Forms;
using Google;

namespace DataImportWizards
{
    internal class ErrorHandler : IErrorHandler
    {        
        #region Implementation of web error handling | IErrorHandler

        public void AddErrorReportText(
             ErrorReportInfoType infoType, 
             StringBuilder bodyBuilder, 
             object owner,
             IProductInfo productInfo, 
             ErrorReportData reportData)
        {
        }
    
        public string GetCustomMessage(Exception exception)
        {
            return null;
        }
    
        public bool IsFatalException(object owner, Exception exception)
        {
            return false;
        }
    
        public bool IsMessageException(object owner, Exception exception)
        {        
            // A type test, so subclasses of GoogleApiException also count. Any other exception,
            // and null, gives false.
            if(exception is GoogleApiException)
                return true;

            return false;
        }

        public bool ShouldShowMessageException(object owner, Exception exception)
        {
            return false;
        }
    
        public bool ShouldSuppressException(object owner, Exception exception)
        {
            return false;
        }
    
        public bool CanHandleControl(Control control)
        {
            return false;
        }

        #endregion
    }
}
