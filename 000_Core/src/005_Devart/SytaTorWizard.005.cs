using System.Collections.Generic;
using System.IO;
using Devart.Shell;

namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// What the data export and import wizards (005) call on their base: copies of the objects they work on, and the check of
  /// the error page's log settings.
  /// </summary>
  public abstract partial class SytaTorWizard
  {
    /// <summary>Copies of the objects, each with its own owner, so the wizard may describe and change them freely.</summary>
    protected IList<IDbObject> CloneDbObjects(IDbObject[] objects)
    {
      var clones = new List<IDbObject>(objects.Length);
      foreach (IDbObject dbObject in objects)
        clones.Add(dbObject?.CloneTo(null));
      return clones;
    }

    /// <summary>
    /// True unless the log is to be written ("WriteLog") and its file ("LogFileName") is empty or in a folder that does
    /// not exist: then the user is told, under the page's caption, and the page stays.
    /// </summary>
    protected bool CheckLogOptions(IOptionGroup options, string pageCaption)
    {
      if (options == null || !(options.GetValue("WriteLog") is bool writeLog) || !writeLog)
        return true;
      string fileName = options.GetValue("LogFileName") as string;
      string folder = string.IsNullOrWhiteSpace(fileName) ? null : Path.GetDirectoryName(Path.GetFullPath(fileName));
      if (folder != null && Directory.Exists(folder))
        return true;
      ServiceManager.Messages.ShowWarning(Window, "{0}: the log file name \"{1}\" is not valid.", pageCaption, fileName);
      return false;
    }
  }
}
