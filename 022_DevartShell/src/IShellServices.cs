using System;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
	/// <summary>
	/// Интерфейс оболочки.
	/// </summary>
	[Guid("07ED70FB-7FDE-4afa-999A-3206EE3A6182")]
	public interface IShell
	{
    /// <summary>
    /// Название приложения (например Store Procedure Designer).
    /// </summary>
    string ApplicationName { get; }
		/// <summary>
		/// Tells which host the shell runs in, so code can behave differently per IdeType.
		/// </summary>
		IdeType IdeType { get; }
    /// <summary>
    /// True when the process runs as 32-bit.
    /// </summary>
    bool IsX86 { get; }

    /// <summary>
		/// Свойство указывает, что файл кэша .cach.ui поврежден.
		/// Приложение использует файл кэша для хранения всех настроек интерфейса.
		/// Интерфейс будет сброшен в первозданное состояние.
		/// </summary>
		bool IsUICacheFileBroken { get; }

#region Properties
    /// <summary>
    /// Информация о продукте.
    /// </summary>
    IProductInfo ProductInfo { get; }
		/// <summary>
		/// Параметры инициализации Devart.Shell.
		/// </summary>
		IShellInitParameters InitParameters { get; }
		/// <summary>
		/// Culture the shell uses for its user interface text.
		/// </summary>
		System.Globalization.CultureInfo Culture { get; }
#endregion Properties		

		/// <summary>
		/// Перезагружает оболочку.
		/// </summary>
		void Restart();

		/// <summary>
		/// Получает значение настраиваемого пути по умолчанию (например, шаблон проекта).
		/// </summary>
		/// <param name="type">Тип пути.</param>
		/// <returns>Значение пути.</returns>
		string GetDirectory(ShellDirectoryType type);
		/// <summary>
		/// Получает корневую ветвь реестра для настроек приложения.
		/// </summary>
		/// <returns></returns>
		string GetRegistryRoot();
		/// <summary>
		/// Получает значение конфигурационного файла  для заданного ключа.
		/// </summary>
		/// <param name="settingName">Key</param>
		/// <returns>Данные из файла</returns>
		string GetConfigurationSetting(string settingName);

		/// <summary>
		/// Handlers receive a ref cancel flag, so any subscriber can veto the close.
		/// </summary>
		event IdeClosingEventHandler Closing;
		/// <summary>
		/// Raised when the shell unloads.
		/// </summary>
		event EventHandler Unload;
	}

	/// <summary>
	/// Интерфейс, задающий параметры инициализации Devart.Shell.
	/// </summary>
	public interface IShellInitParameters
	{
		/// <summary>
		/// Название приложения (например Store Procedure Designer).
		/// </summary>
		string ApplicationName { get; set; }
    /// <summary>
    /// Параметры командной строки приложения.
    /// </summary>
    ICommandLine CommandLine { get; set; }
		/// <summary>
		/// Имя папки для хранения конфигурационных файлов (например 'Store Procedure Designer 2').
		/// </summary>
		/// <remarks>
		/// Поддиректории для шаблонов проекта и каталогов будет создаваться в папке 'Store Procedure Designer 2\Templates'.
		/// </remarks>
		string ConfigFolderName { get; set; }
    /// <summary>
    /// Информация о продукте.
    /// </summary>
    IProductInfo ProductInfo { get; set; }
    /// <summary>
    /// Ветвь в реестре для хранения настроек приложения.
    /// </summary>
    string RegistryRoot { get; set; }
    /// <summary>
    /// Настройки оболочки.
    /// </summary>
    IShellSettings Settings { get; }
    /// <summary>
    /// Пользовательский интерфейс.
    /// </summary>
    IShellUISettings UI { get; }
	}
	

  /// <summary>
  /// Интерфейс представляющий настройки для пользовательского интерфейса оболочки.
  /// </summary>
  public interface IShellUISettings
  {
    /// <summary>
    /// Меню File разрешено.
    /// </summary>
    bool MenuFile { get; set; }
    /// <summary>
    /// Меню Edit разрешено.
    /// </summary>
    bool MenuEdit { get; set; }
    /// <summary>
    /// Меню View разрешено.
    /// </summary>
    bool MenuView { get; set; }
    /// <summary>
    /// Меню Other Windows разрешено.
    /// </summary>
    bool MenuViewOtherWindows { get; set; }
    /// <summary>
    /// Меню View=>Toolbars разрешено.
    /// </summary>
    bool MenuViewToolbars { get; set; }
    /// <summary>
    /// Меню Tools разрешено.
    /// </summary>
    bool MenuTools { get; set; }
    /// <summary>
    /// Меню Window разрешено.
    /// </summary>
    bool MenuWindow { get; set; }
    /// <summary>
    /// Меню Help разрешено.
    /// </summary>
    bool MenuHelp { get; set; }
    /// <summary>
    /// Пункт File=>New разрешен.
    /// </summary>
    bool MenuFileNew { get; set; }
    /// <summary>
    /// Пункт File=>Recent Files разрешен.
    /// </summary>
    bool MenuRecentFiles { get; set; }
    /// <summary>
    /// Плитка Open на стартовой странице разрешена.
    /// </summary>
    bool Opening { get; set; }
    /// <summary>
    /// Плитка Print на стартовой странице разрешена.
    /// </summary>
    bool Printing { get; set; }
    /// <summary>
    /// Настройка тулбаров разрешена.
    /// </summary>
    bool ToolbarsCustomization { get; set; }
    /// <summary>
    /// Пункт View=>Other Windows=>Open Documents разрешен
    /// </summary>
    bool OpenedWindows { get; set; }
    /// <summary>
    /// Скрывает меню Edit
    /// </summary>
    bool HideMenuEdit { get; set; }
    /// <summary>
    /// Скрывает меню View
    /// </summary>
    bool HideMenuView { get; set; }
    /// <summary>
    /// Скрывает меню Tools
    /// </summary>
    bool HideMenuTools { get; set; }
    /// <summary>
    /// Скрывает меню Windows
    /// </summary>
    bool HideMenuWindows { get; set; }

    /// <summary>
    /// Turns off every user interface feature listed above, so a host can then switch on only the
    /// ones it needs.
    /// </summary>
    void ExcludeEverything();
  }

  /// <summary>
  /// Интерфейс, задающий параметры оболочки.
  /// </summary>
  public interface IShellSettings
  {
    /// <summary>
    /// Разрешить файлы с одинаковым Moniker.
    /// </summary>
    bool EnableDuplicateMonikers { get; set; }

    /// <summary>
    /// Boolean switch for the indent size option.
    /// </summary>
    bool IndentSizeOption { get; set; }

		/// <summary>
		/// Выполнить ли проверку на пробный период, либо ждать появления нового документа.
		/// </summary>
		bool CheckTrialOnFirstDocumentActivation { get; set; }
		/// <summary>
		/// When set, this handler receives the paths of files dropped onto the application.
		/// </summary>
		Action<string[]> AppDropFilesHandler { get; set; }
		/// <summary>
		/// When set, this handler shows the About form for the given product.
		/// </summary>
		Action<IProductInfo> AppAboutFormHandler { get; set; }
		/// <summary>
		/// Sets whether searches include hidden text unless the user chooses otherwise.
		/// </summary>
		bool SearchHiddenTextByDefault { get; set; }
		/// <summary>
		/// Значение размера шрифта, который имеет текстовый редактор по умолчанию
		/// </summary>
		float DefaultFontSize { get; set; }
		/// <summary>
		/// When true, block indent style is the default.
		/// </summary>
		bool BlockIndentStyleAsDefault { get; set; }
	}
}
