/*
 * Handles file drags: the check shows a copy effect for file data; the drop sends the file names
 * to a configured handler or opens each one in the UI shell.
 */
using System.Windows.Forms;
using Devart.Shell.Common.Utils;
namespace Devart.Shell.Common.Utils {
    public static class DragDropUtils {
        public static bool CheckFileDrag(this DragEventArgs e) {
            bool canDrop = e.Data.GetDataPresent(DataFormats.FileDrop);
            if(canDrop)
                e.Effect = DragDropEffects.Copy;
            return canDrop;
        }
        public static bool DragDropFile(this DragEventArgs e) {
            var shell = ServiceManager.UIShell;
            // With no UI shell, nothing is opened and false is returned, even when file data is
            // present.
            bool dropFile = shell != null && e.Data.GetDataPresent(DataFormats.FileDrop);
            if(dropFile) {
                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
                var dropFileHandler = ServiceManager.Shell.InitParameters.Settings.AppDropFilesHandler;
                // A configured handler takes the whole list and replaces opening each file.
                if(dropFileHandler != null)
                    dropFileHandler(fileNames);
                else {
                    foreach(var file in fileNames)
                        shell.OpenFile(file, null);
                }
            }
            return dropFile;
        }
    }
}
