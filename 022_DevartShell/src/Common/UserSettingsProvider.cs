/*
 * Forwards export, import and reset of a settings category to the option service cast to
 * IUserSettings, so that service must implement the interface; the provider keeps no state.
 */
using Devart.Shell;
using System.Xml;

namespace Devart.Shell.Common
{
  public class UserSettingsProvider : IUserSettings
  {
    #region IUserSettings Members

    public void ExportSettings(string category, XmlTextWriter writer)
    {
      ((IUserSettings)ServiceManager.GetService<IOptionService>()).ExportSettings(category, writer);
    }

    public void ImportSettings(string category, XmlTextReader reader)
    {
      ((IUserSettings)ServiceManager.GetService<IOptionService>()).ImportSettings(category, reader);
    }

    public void ResetSettings(string category)
    {
      ((IUserSettings)ServiceManager.GetService<IOptionService>()).ResetSettings(category);
    }

    #endregion
  }
}
