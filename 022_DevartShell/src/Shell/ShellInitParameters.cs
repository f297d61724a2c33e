/*
 * Carries the values a host sets before the shell starts: the product info passed to the
 * constructor, several names, the command line, and two groups of settings. The settings objects
 * are created together with the instance and are exposed only through their interfaces. Callers
 * can change their properties but cannot replace the objects. Names and the command line stay null
 * until they are set.
 */
using System;

namespace Devart.Shell
{
  /// <summary>
  /// Start parameters of the shell: the product, its names and the command line. When no command
  /// line is set, the shell parses the process's own.
  /// </summary>
  public class ShellInitParameters : IShellInitParameters
  {
    private readonly ShellSettings settings = new ShellSettings();
    private readonly ShellUISettings ui = new ShellUISettings();

    public ShellInitParameters(IProductInfo productInfo)
    {
      ProductInfo = productInfo;
    }

    public string ApplicationName { get; set; }

    public ICommandLine CommandLine { get; set; }

    public string ConfigFolderName { get; set; }

    public IProductInfo ProductInfo { get; set; }

    public string RegistryRoot { get; set; }

    public IShellSettings Settings => settings;

    public IShellUISettings UI => ui;

    private sealed class ShellSettings : IShellSettings
    {
      public bool EnableDuplicateMonikers { get; set; }
      public bool IndentSizeOption { get; set; }
      public bool CheckTrialOnFirstDocumentActivation { get; set; }
      public Action<string[]> AppDropFilesHandler { get; set; }
      public Action<IProductInfo> AppAboutFormHandler { get; set; }
      public bool SearchHiddenTextByDefault { get; set; }
      /// <summary>
      /// Ten is the font size until a caller sets another.
      /// </summary>
      public float DefaultFontSize { get; set; } = 10f;
      public bool BlockIndentStyleAsDefault { get; set; }
    }

    private sealed class ShellUISettings : IShellUISettings
    {
      /// <summary>
      /// Each include flag starts as true, and each Hide flag below starts as false.
      /// </summary>
      public bool MenuFile { get; set; } = true;
      public bool MenuEdit { get; set; } = true;
      public bool MenuView { get; set; } = true;
      public bool MenuViewOtherWindows { get; set; } = true;
      public bool MenuViewToolbars { get; set; } = true;
      public bool MenuTools { get; set; } = true;
      public bool MenuWindow { get; set; } = true;
      public bool MenuHelp { get; set; } = true;
      public bool MenuFileNew { get; set; } = true;
      public bool MenuRecentFiles { get; set; } = true;
      public bool Opening { get; set; } = true;
      public bool Printing { get; set; } = true;
      public bool ToolbarsCustomization { get; set; } = true;
      public bool OpenedWindows { get; set; } = true;
      public bool HideMenuEdit { get; set; }
      public bool HideMenuView { get; set; }
      public bool HideMenuTools { get; set; }
      public bool HideMenuWindows { get; set; }

      /// <summary>
      /// Turns off all fourteen include flags at once. The four Hide flags are left as they were,
      /// so a caller that wants items hidden must set those separately.
      /// </summary>
      public void ExcludeEverything()
      {
        MenuFile = MenuEdit = MenuView = MenuViewOtherWindows = MenuViewToolbars = MenuTools = MenuWindow = MenuHelp = false;
        MenuFileNew = MenuRecentFiles = Opening = Printing = ToolbarsCustomization = OpenedWindows = false;
      }
    }
  }
}
