/*
 * Stores and reads the export wizard's last used folder under a "Folders" subkey of the shell's
 * registry root in the current-user hive. When no folder is stored, GetDirectory tries the
 * DbExportFolder value and then the application documents directory.
 */
using Devart.Shell.Common.Utils;
using Microsoft.Win32;
using Devart.Shell;

namespace Devart.SytaTor.DataExport
{
  public class ExportUtils
  {
    public static void SaveDirectory(string targetPath)
    {
      RegistryKey subKey = Registry.CurrentUser.CreateSubKey(Shell.ServiceManager.Shell.GetRegistryRoot() + "Folders\\");
      if (subKey != null)
      {
        string name ="DataExportWizardDirectory";
        subKey.SetValue(name, targetPath);
        subKey.Close();
      }
    }

    public static string GetDirectory()
    {
      string str = null;
      RegistryKey subKey = Registry.CurrentUser.CreateSubKey(Shell.ServiceManager.Shell.GetRegistryRoot() + "Folders\\");
      if (subKey != null)
      {
        str = (string) subKey.GetValue("DataExportWizardDirectory");
        if (string.IsNullOrEmpty(str))
          str = (string) subKey.GetValue("DbExportFolder");
        subKey.Close();
      }
      if (string.IsNullOrEmpty(str))
        str = RegUtils.GetApplicationDocumentsDirectory(true);
      return str;
    }
  }
}
