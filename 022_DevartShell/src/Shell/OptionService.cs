using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Devart.Shell
{
  /// <summary>
  /// The shell's options: the groups that [OptionGroup] classes export, found with MEF as the modules are and
  /// kept where their feature is available. A group starts with its defaults and the values stored for it in
  /// the user's settings folder (the group's own XML serialisation); a value set, or an edit copy applied, is
  /// stored again and raises OptionsChanged.
  /// </summary>
  public sealed class OptionService : IOptionService
  {
    private readonly Dictionary<string, Type> groupTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, IOptionGroup> groups = new Dictionary<string, IOptionGroup>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, IOptionGroup> editCopies = new Dictionary<string, IOptionGroup>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, int> editors = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

    public event EventHandler<OptionsChangedEventArgs> OptionsChanged;

    public void Load()
    {
      foreach (MefService.ExportDefinitionInfo export in ServiceManager.GetService<IMefService>().GetExports<IOptionGroup>().OfType<MefService.ExportDefinitionInfo>())
      {
        string name = export.GetProperty<string>("Name");
        if (name == null || !ServiceManager.Features.IsAvailable(export.GetProperty<string>("Feature")))
          continue;
        // Where two classes export one group (the program's wrapper of a library's group), the one whose
        // assembly references the other's is kept.
        if (!groupTypes.TryGetValue(name, out Type known) || export.PartType.Assembly.GetReferencedAssemblies().Any(a => a.FullName == known.Assembly.FullName))
          groupTypes[name] = export.PartType;
      }
    }

    public void Unload()
    {
      groupTypes.Clear();
      groups.Clear();
      editCopies.Clear();
      editors.Clear();
    }

    public IOptionGroup GetOptionGroup(string groupId)
    {
      if (groups.TryGetValue(groupId, out IOptionGroup group))
        return group;
      // A group that no available feature declares has no value: callers fall back to their defaults (the CSV export builds
      // new CsvOptions when its group is not there).
      if (!groupTypes.TryGetValue(groupId, out Type type))
        return null;
      group = (IOptionGroup)Activator.CreateInstance(type, true);
      group.SetDefaults();
      string path = GetFilePath(groupId);
      if (File.Exists(path))
      {
        using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { IgnoreWhitespace = true }))
        {
          // The group reads its values from the first one on.
          reader.MoveToContent();
          reader.ReadStartElement();
          group.Load(reader);
        }
      }
      groups[groupId] = group;
      return group;
    }

    public object GetValue(string groupId, string optionName) => GetOptionGroup(groupId).GetValue(optionName);

    public object GetDefaultValue(string groupId, string optionName) => GetOptionGroup(groupId).GetDefaultValue(optionName);

    public void SetValue(string groupId, string optionName, object value)
    {
      IOptionGroup group = GetOptionGroup(groupId);
      group.SetValue(optionName, value);
      Changed(groupId, group);
    }

    /// <summary>
    /// The editors of one group (the pages of the options dialog) share its edit copy until the last finishes.
    /// </summary>
    public IOptionGroup StartEditGroup(string groupId)
    {
      if (!editCopies.TryGetValue(groupId, out IOptionGroup copy))
        editCopies[groupId] = copy = (IOptionGroup)GetOptionGroup(groupId).Clone();
      editors[groupId] = (editors.TryGetValue(groupId, out int count) ? count : 0) + 1;
      return copy;
    }

    /// <summary>
    /// Applies the edit copy to the group, or leaves the group as it is; true when values were applied.
    /// </summary>
    public bool FinishEditGroup(string groupId, bool applyChanges)
    {
      if (!editCopies.TryGetValue(groupId, out IOptionGroup copy))
        return false;
      if (--editors[groupId] == 0)
      {
        editCopies.Remove(groupId);
        editors.Remove(groupId);
      }
      if (!applyChanges)
        return false;
      IOptionGroup group = GetOptionGroup(groupId);
      copy.CopyTo(group);
      Changed(groupId, group);
      return true;
    }

    /// <summary>
    /// Opens the options dialog at the page named; true when its changes were applied.
    /// </summary>
    public bool EditOptions(object window, string navigateTo, IOptionGroup optionGroup, bool showIconInForm)
    {
      using (OptionsDialog dialog = new OptionsDialog(navigateTo, optionGroup) { ShowIcon = showIconInForm })
        return dialog.ShowDialog(window as System.Windows.Forms.IWin32Window ?? ServiceManager.MainWindow) == System.Windows.Forms.DialogResult.OK;
    }

    public bool EditOptions(string navigateTo, IOptionGroup optionGroup, bool showIconInForm) => EditOptions(null, navigateTo, optionGroup, showIconInForm);

    public bool EditOptions(string navigateTo, bool showIconInForm) => EditOptions(null, navigateTo, null, showIconInForm);

    public bool EditOptions(string navigateTo) => EditOptions(null, navigateTo, null, true);

    private void Changed(string groupId, IOptionGroup group)
    {
      string path = GetFilePath(groupId);
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
      {
        writer.WriteStartElement("OptionGroup");
        group.Save(writer);
        writer.WriteEndElement();
      }
      OptionsChanged?.Invoke(this, new OptionsChangedEventArgs(groupId, group));
    }

    internal static string GetFilePath(string groupId)
    {
      return Path.Combine(ServiceManager.Shell.GetDirectory(ShellDirectoryType.ApplicationData), "Options", groupId + ".xml");
    }
  }
}
