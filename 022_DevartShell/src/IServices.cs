using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
using Keys = System.Windows.Forms.Keys;

namespace Devart.Shell
{
  /// <summary>
  /// Pairs a service identifier with its instance, telling whether the instance may be kept and
  /// reused and whether it has been loaded yet.
  /// </summary>
  public interface IServiceHolder
  {
    Guid Identifier { get; }
    object Instance { get; }
    /// <summary>
    /// When false, the instance is not meant to be held across requests.
    /// </summary>
    bool Cacheable { get; }
    bool Loaded { get; }
  }

  /// <summary>
  /// Базовый интерфейс для сервиса.
  /// </summary>
  [Guid("B66867E9-D090-4082-A3AF-C6A40096ED90")]
  public interface IService
  {
    /// <summary>
    /// Инициализация сервиса.
    /// </summary>
    /// <remarks>
    /// Метод Load вызывается автоматически, при вызове метода GetService.
    /// </remarks>
    void Load();

    /// <summary>
    /// Деинициализация сервиса.
    /// </summary>
    /// <remarks>
    /// Метод Unload вызывается автоматически, при закрытии оболочки.
    /// </remarks>
    void Unload();
  }

  /// <summary>
  /// Exposes the services the host has loaded, each as an identifier and instance holder.
  /// </summary>
  public interface IServiceContainer
  {
    /// <summary>
    /// Последовательность всех загруженных сервисов в порядке их загрузки.
    /// </summary>
    IEnumerable<IServiceHolder> Services { get; }
    /// <summary>
    /// Возвращает загруженные сервисы из загрузочного списка в порядке запуска.
    /// </summary>
    /// <returns>Перечисление всех запущенных сервисов приложения, а если никакие не запущены, то пустое перечисление</returns>
    IEnumerable<IServiceHolder> GetBootSequenceOfServices();
  }

  /// <summary>
  /// Hook that lets an add-on take part in applying application settings; the result reports
  /// whether it succeeded.
  /// </summary>
  public interface IAppSettingsExtension
  {
    bool Execute();
  }

  /// <summary>
  /// Интерфейс для сервиса, через переданный параметр которого, код оболочки сможет определить хост IDE-оболочки
  /// </summary>
  public interface IInitializeWithIde
  {
    /// <summary>Свойство указывающее код в которой IDE-оболочки был инициализирован сервис</summary>
    IdeType HostIde { get; set; }
  }

  /// <summary>
  /// Тип IDE-оболочки.
  /// </summary>
  public enum IdeType
  {
    /// <summary>
    /// The numeric values are explicit and must stay fixed if the type is ever stored or passed as
    /// an integer.
    /// </summary>
    Studio = 0,
    VS = 1,
    MSSMS = 2,
    CommandLine = 3,
    Web = 4,
    // Members the shell controls (024) use.
    VisualStudio = VS,
    Vsx = 5,
    Eclipse = 6,
    Host = 7,
    UnmanagedIde = 8,
    None = -1,
    // Members the program (027) uses.
    Ssms = MSSMS,
    Console = CommandLine,
    // Members the parts (005, 008, 010, 013, 019-021) use: other names of the hosts above, and three more.
    DevEnv = VS,
    Devenv = VS,
    VSIntegration = VS,
    SqlServerManagementStudio = MSSMS,
    SsmsPlugin = MSSMS,
    SqlComplete = MSSMS,
    SytaTor = Studio,
    SytaTorIDE = Studio,
    DevartStudio = Studio,
    Standalone = Studio,
    StudioExpress = 9,
    ForceIDE = 10,
    VS11 = 11,
    Stand_Alone = Studio
  }

  /// <summary>
  /// Расположение изображения.
  /// </summary>
  public enum ImageLocationType
  {
    /// <summary>
    /// Placement of an image relative to the item it decorates; Overlay draws it on top instead of
    /// to one side.
    /// </summary>
    LeftAlign = 0,
    RightAlign = 1,
    Overlay = 2,
  }

  /// <summary>
  /// One match found by a search, tied back to the searcher that produced it through Target.
  /// </summary>
  public interface ISearchResult
  {
    /// <summary>
    /// Описание результата (строка поиска).
    /// </summary>
    string Description { get; set; }
    /// <summary>
    /// Информация о расположении результата (не используется).
    /// </summary>
    string LocationInfo { get; set; }
    /// <summary>
    /// Текст найденной строки.
    /// </summary>
    string MatchTextLine { get; set; }
    /// <summary>
    /// Moniker редактора.
    /// </summary>
    string Moniker { get; set; }
    /// <summary>
    /// Имя View редактора.
    /// </summary>
    string DocumentView { get; }
    /// <summary>
    /// Имеет значение Guid.Empty, если не задан редактор.
    /// </summary>
    Guid EditorFactoryId { get; }
    /// <summary>
    /// Состояние результата (просмотрен, удалён и т.п.)
    /// </summary>
    SearchResultState State { get; set; }
    /// <summary>
    /// Поисковик, возвращающий и определяющий этот результат.
    /// </summary>
    ISearchable Target { get; }
    /// <summary>
    /// Путь к файлу как было найдено в tool window Find In Files.
    /// </summary>
    string TempFileName { get; set; }
  }

  /// <summary>
  /// A searchable target such as an editor; the find and replace members below are only meaningful
  /// for operations listed in SupportedOperations.
  /// </summary>
  public interface ISearchable
  {
    FindReplaceOperations SupportedOperations { get; }
    string Moniker { get; }
    /// <summary>
    /// Имя View редактора.
    /// </summary>
    string DocumentView { get; }
    /// <summary>
    /// Guid редактора или Guid.Empty если не задан.
    /// </summary>
    Guid EditorFactoryId { get; }
    /// <summary>
    /// Текст редактора.
    /// </summary>
    string CurrentText { get; }
    /// <summary>
    /// Describes the selected region that find-in-selection can be limited to.
    /// </summary>
    ITargetSelection TargetSelection { get; }

    /// <summary>
    /// Запустить процесс поиска.
    /// </summary>
    /// <param name="parameters">Параметры поиска</param>
    /// <returns>Найдена ли первая позиция</returns>
    /// <exception cref="System.Exception">Может бросать любые исключения</exception>
    bool Find(IFindReplaceParameters parameters);
    /// <summary>
    /// Найти следующее вхождение.
    /// </summary>
    /// <returns>Найдена ли следующая позиция</returns>
    /// <exception cref="System.Exception">Может бросать любые исключения</exception>
    bool FindNext();
    /// <summary>
    /// Выполняет поиск вхождений.
    /// </summary>
    /// <param name="parameters">Параметры поиска</param>
    /// <param name="results">Сюда добавляются результаты поиска</param>
    /// <returns>Найдено ли хоть одно вхождение</returns>
    /// <exception cref="System.Exception">Может бросать любые исключения</exception>
    bool FindAll(IFindReplaceParameters parameters, ISearchResultSet results);
    /// <summary>
    /// Подсвечивает найденный элемент
    /// </summary>
    /// <param name="matchSpan">Положение слова в строке</param>
    void HighlightMatch(TextSpan matchSpan);
    /// <summary>
    /// Выставляет маркеры на все найденные совпадения 
    /// </summary>
    /// <param name="parameters"></param>
    /// <param name="clearPrevious">Очищать предыдущие маркеры</param>
    /// <returns></returns>
    int MarkAll(IFindReplaceParameters parameters, bool clearPrevious);
    /// <summary>
    /// Заменить найденный элемент на новый
    /// </summary>
    /// <param name="parameters"></param>
    /// <returns>Удалось ли заменить элемент</returns>
    bool ReplaceCurrent(IFindReplaceParameters parameters);
    /// <summary>
    /// Заменить все найденные элементы новыми
    /// </summary>
    /// <param name="parameters"></param>
    /// <param name="results"></param>
    /// <returns>Кол-во измененных вхождений</returns>
    int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet results);
    /// <summary>
    /// Установить курсор на результат поиска.
    /// </summary>
    /// <param name="searchResult"></param>
    void GoToResult(ISearchResult searchResult);

    /// <summary>
    /// Отслеживает изменения в результатах поиска для обновления их сохраненной позиции.
    /// </summary>
    void TrackResults(IList<ISearchResult> results);
  }

  /// <summary>
  /// Выделенная область цели поиска.
  /// </summary>
  public interface ITargetSelection
  {
    /// <summary>
    /// When true there is no selection, so the rectangles below carry no usable region.
    /// </summary>
    bool IsEmpty { get; }
    Rectangle ContentRect { get; }
    Rectangle ScreenRect { get; }
  }

  /// <summary>
  /// Адрес фрагмента текста в документе.
  /// </summary>
  public interface ITextAddress : ICloneable
  {
    /// <summary>
    /// Location of a text fragment held both as a span and as character offsets; implementers
    /// should keep the two in step.
    /// </summary>
    string Moniker { get; set; }
    TextSpan TextSpan { get; set; }
    int StartOffset { get; set; }
    int EndOffset { get; set; }
    /// <summary>
    /// Kept apart from StartOffset so a fragment can also record an offset of its own.
    /// </summary>
    int OwnStartOffset { get; set; }
  }

  /// <summary>
  /// A chain of search targets; NextTarget steps along the chain and SearchTarget is the one being
  /// searched now.
  /// </summary>
  public interface ITextSearchProvider
  {
    int ItemCount { get; }
    ITextSearchProvider NextTarget { get; }
    ITextSearchProvider SearchTarget { get; }
  }

  /// <summary>
  /// Adds switching to a different target and returning the chain to its start.
  /// </summary>
  public interface ITextSearchProviderEx : ITextSearchProvider
  {
    bool ChangeTarget(ITextSearchProvider target);
    void Reset();
  }

  /// <summary>
  /// Holds either one selected object or a collection of them, as a property browser expects.
  /// </summary>
  public interface ISelectedObjectsContainer
  {
    object SelectedObject { get; set; }
    ICollection SelectedObjects { get; set; }
  }

  /// <summary>
  /// Flag that a long operation is in progress; it can be set from outside.
  /// </summary>
  public interface IRunnable
  {
    bool IsRunning { get; set; }
  }

  /// <summary>
  /// Интерфейс для передачи внешнего объекта реализующего свойства
  /// </summary>
  public interface IPropertyProvider
  {
    /// <summary>
    /// Callers should check IsPropertySupported before GetProperty or SetProperty, because names
    /// are plain strings with no compile-time check.
    /// </summary>
    bool IsPropertySupported(string propertyName);
    object GetProperty(string propertyName);
    void SetProperty(string propertyName, object value);
  }

  /// <summary>
  /// Called when the visual style changes so a control can repaint with the new colors.
  /// </summary>
  public interface ISkinable
  {
    void UpdateVisualStyle(IVisualStyleService visualStyleService);
  }

  /// <summary>
  /// Синхронный вызов в заданном потоке с уведомлениями о ходе вызова.
  /// </summary>
  public interface ISynchronizeInvokeEx : ISynchronizeInvoke, IDisposable
  {
    /// <summary>
    /// All calls marshalled through this object run on this thread.
    /// </summary>
    Thread SyncThread { get; }
    bool IsDisposed { get; }
    /// <summary>
    /// When true, an exception thrown by the invoked delegate is passed back to the caller;
    /// otherwise it is reported through UnhandledError.
    /// </summary>
    bool TransferException { get; set; }

    event EventHandler<SyncInvokeEventArgs> Invoking;
    event EventHandler<SyncInvokeCompleteEventArgs> Invoked;
    event EventHandler<SyncInvokeCompleteEventArgs> UnhandledError;
  }

  /// <summary>
  /// Setting cancel to true through the ref parameter stops the IDE from closing.
  /// </summary>
  public delegate void IdeClosingEventHandler(ref bool cancel);

  /// <summary>
  /// Интерфейс специализированный на работе с настройками для IDE-оболочек
  /// </summary>
  /// <remarks>
  /// Некоторые приложения пользуются доступом к настройкам IDE
  /// </remarks>
  public interface IIdeSettings
  {
    /// <summary>
    /// Settings read from AF pages; each getter returns its defaultValue when the setting is
    /// missing.
    /// </summary>
    IIdeAfSettings AfSettings { get; }
    IIdeProjectSettings ProjectSettings { get; }
  }

  /// <summary>
  /// Интерфейс представляющий субнастройки чтения настроек AF у IDE
  /// </summary>
  /// <remarks>
  /// Большинство приложений используют функционал для чтения своих настроек из параметров AF в IDE
  /// </remarks>
  public interface IIdeAfSettings
  {
    /// <summary>
    /// Looks up a setting by page and property name and returns defaultValue when it cannot be
    /// read.
    /// </summary>
    int AfPropertyInt(string pageName, string propertyName, int defaultValue);
    bool AfPropertyBool(string pageName, string propertyName, bool defaultValue);
    string AfPropertyString(string pageName, string propertyName, string defaultValue);
  }

  /// <summary>
  /// Интерфейс представляющий субнастройки чтения настроек по умолчанию для проекта в IDE
  /// </summary>
  /// <remarks>
  /// Большинство приложений используют функционал для чтения своих настроек из параметров проекта по умолчанию в IDE
  /// </remarks>
  public interface IIdeProjectSettings
  {
    /// <summary>Connection string</summary>
    string DefaultConnectionString { get; }
    /// <summary>LibraryCaseSensitivity</summary>
    string DefaultLibraryCaseSensitivity { get; }
    /// <summary>LibraryDebugInfo</summary>
    string DefaultLibraryDebugInfo { get; }
    /// <summary>LibrarySQLAccess</summary>
    string DefaultLibrarySQLAccess { get; }
    /// <summary>LibraryTypeMap</summary>
    string DefaultLibraryTypeMap { get; }
  }
}
