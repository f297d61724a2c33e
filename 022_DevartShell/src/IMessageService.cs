/*
 * Shows messages to the user over an IWin32Window owner: yes/no questions that return a bool,
 * errors, information and warnings. These come in plain and format-plus-arguments forms. General
 * ShowMessage calls return an int and can take a caption, icon, custom buttons, a help keyword and
 * a check box. DefaultCaption is exposed beside them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell
{
    [Guid("EC7D8F82-C6A2-48ce-B3B5-7E755B3A4899")]
    public interface IMessageService
    {
        string DefaultCaption { get; }
        bool AskQuestion(IWin32Window owner, string question);
        /// <summary>
        /// The format overloads take params object[] after the format string, in the manner of
        /// string.Format.
        /// </summary>
        bool AskQuestion(IWin32Window owner, string format, params object[] args);

        /// <summary>
        /// ShowError also accepts an Exception directly, instead of a message string.
        /// </summary>
        void ShowError(IWin32Window owner, Exception ex);
        void ShowError(IWin32Window owner, string message);
        void ShowError(IWin32Window owner, string format, params object[] args);

        void ShowInformation(IWin32Window owner, string message);
        void ShowInformation(IWin32Window owner, string format, params object[] args);

        void ShowWarning(IWin32Window owner, string message);
        void ShowWarning(IWin32Window owner, string format, params object[] args);

        /// <summary>
        /// The ShowMessage overloads grow from a message and icon up to custom button texts with
        /// default and cancel positions, a help keyword and a check box, and all of them return an
        /// int.
        /// </summary>
        int ShowMessage(IWin32Window owner, string message, MessageIcon icon);
        int ShowMessage(IWin32Window owner, string message, string caption, MessageIcon icon);
        int ShowMessage(IWin32Window owner, string caption, MessageIcon icon, string format, params object[] args);
        /// <summary>
        /// defaultButton and cancelButton are plain ints passed alongside the buttonTexts array.
        /// </summary>
        int ShowMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon);
        int ShowMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon);
        /// <summary>
        /// checkBoxChecked is passed by ref, so the implementation can read the caller's value and
        /// write a new one back.
        /// </summary>
        int ShowMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon, string checkBoxText, ref bool checkBoxChecked);
    }
}
