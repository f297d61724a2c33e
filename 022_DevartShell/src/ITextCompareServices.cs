using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell
{
	#region Text Comparison.

	#region Nested Delegates
	/// <summary>
	/// Delegate that passes the control whose properties changed along with the change details.
	/// </summary>
	public delegate void TextComparePropertyChangedEventHandler(ITextCompareControl sender, TextComparePropertiesEventArgs e);
	#endregion

	#region ITextCompareControl Interface

	/// <summary>
	/// Интерфейс управляющего элемента сравнения текста.
	/// </summary>
	public interface ITextCompareControl
	{
		/// <summary>
		/// Raised when a display option of the control is changed.
		/// </summary>
		event TextComparePropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Возвращает тип редактора.
		/// </summary>
		TextCompareControlType ActiveEditorType { get; }
		/// <summary>
		/// Возвращает возможности контрола сравнения.
		/// </summary>
		TextCompareControlProperties Capabilities { get; }
		/// <summary>
		/// Только для чтения.
		/// </summary>
		bool ReadOnly { get; set; }
		/// <summary>
		/// Подсвечивать различия.
		/// </summary>
		bool ShowDifferences { get; set; }
		/// <summary>
		/// Перенос по словам.
		/// </summary>
		bool WordWrap { get; set; }
		/// <summary>
		/// Отображать номера строк.
		/// </summary>
		bool ShowLineNumbers { get; set; }
		/// <summary>
		/// Размер шрифта.
		/// </summary>
		FontSize FontValue { get; set; }
		/// <summary>
		/// Отображать незначащие символы.
		/// </summary>
		bool ShowWhiteSpaces { get; set; }

		/// <summary>
		/// Создаёт контрол.
		/// </summary>
		/// <param name="parentControl">Родительский контрол.</param>
		void Create(IWin32Window parentControl);
		/// <summary>
		/// Загружает текст для сравнения.
		/// </summary>
		/// <param name="sourceText">Исходный текст.</param>
		/// <param name="targetText">Целевой текст.</param>
		void SetTexts(string sourceText, string targetText, IOptionGroup options);
	}
	#endregion

	#region ITextCompareEngine interface
	/// <summary>
	/// Определяет общедоступные члены компоненты сравнения текста.
	/// </summary>
	public interface ITextCompareEngine
	{
		/// <summary>
		/// Набор возможностей.
		/// </summary>
		TextEngineCaps Capabilities { get; }
		/// <summary>
		/// Инентификатор компоненты.
		/// </summary>
		string Id { get; }
		/// <summary>
		/// Название компоненты.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Точное сравнение символов.
		/// </summary>
		bool SymbolPrecision { get; set; }

		/// <summary>
		/// Сравнивает текст.
		/// </summary>
		/// <param name="sourceText">Исходный текст.</param>
		/// <param name="targetText">Целевой текст.</param>
		/// <returns>Результат сравнения.</returns>
		ITextCompareResults CompareTexts(string sourceText, string targetText);
		/// <summary>
		/// Выполняет отпределённую команду в среде компоненты сравнения.
		/// </summary>
		/// <param name="commandLineFormat">Строка параметров командной строки.</param>
		/// <param name="filePath1">Первый файл.</param>
		/// <param name="filePath2">Второй файл.</param>
		/// <param name="title1">Заголовок первого файла.</param>
		/// <param name="title2">Заголовок второго файла.</param>
		void RunCommandLine(string commandLineFormat, string filePath1, string filePath2, string title1, string title2);
	}

	#endregion

	#region ITextCompareOptions interface
	/// <summary>
	/// Представляет параметры команды сравнения текста.
	/// </summary>
	public interface ITextCompareOptions : ICloneable
	{
		/// <summary>
		/// Пропускать пробелы.
		/// </summary>
		bool IgnoreSpaces { get; set; }
		/// <summary>
		/// Пропускать все символы перевода строки.
		/// </summary>
		bool IgnoreNewLines { get; set; }
		/// <summary>
		/// Точное сравнение по регистру.
		/// </summary>
		bool IgnoreCase { get; set; }
		/// <summary>
		/// Сравнение символов.
		/// </summary>
		SymbolComparisonType SymbolComparison { get; set; }
		/// <summary>
		/// Пропускать комментарии.
		/// </summary>
		bool IgnoreComments { get; set; }
		/// <summary>
		/// Синхронизация прокрутки.
		/// </summary>
		bool EnableScrollSynchronization { get; set; }
		/// <summary>
		/// Использовать Outlining.
		/// </summary>
		bool UseOutlining { get; set; }
		/// <summary>
		/// Использовать умное свертывание после открытия редактора сравнения.
		/// </summary>
		bool SmartCollapseAfterOpening { get; set; }
		/// <summary>
		/// Качество сравнения.
		/// </summary>
		int ComparisonQuality { get; set; }		
		/// <summary>
		/// Искать схожие строки.
		/// </summary>
		bool FindSimilarLines { get; set; }
		/// <summary>
		/// Быстрый поиск схожести строк.
		/// </summary>
		bool UseQuickSimilarFinding { get; set; }
	}

	#endregion

	#region ProcessState enum
	/// <summary>
	/// Стадия выполнения задачи.
	/// </summary>
	[PyObject]
	public enum ProcessState
	{
		/// <summary>
		/// Подготовка.
		/// </summary>
		Preparing,
		/// <summary>
		/// Выполнение.
		/// </summary>
		Executing,
		/// <summary>
		/// Завершение.
		/// </summary>
		Finishing,
	}
	#endregion

	// ComparisonState: the fuller copy is in Interfaces.cs; TextCompareEngineType: TextCompareEngineType.cs.

	#region ITextBlock interface
	/// <summary>
	/// Возвращает целый набор строк с одинаковым состоянием сравнения.
	/// </summary>
	public interface ITextBlock
	{
		/// <summary>
		/// The Source lines and Target lines give the range the block covers in each text.
		/// </summary>
		ComparisonState State { get; }
		int SourceStartLine { get; set; }
		int SourceEndLine { get; set; }
		int TargetStartLine { get; set; }
		int TargetEndLine { get; set; }
	}

	#endregion

	#region ITextCompareService
	/// <summary>
	/// Возможность поиска и сравнения текста.
	/// </summary>
	[Guid("5A0980B5-151A-4bc9-86D1-CBB55408CD9B")]
	public interface ITextCompareService
	{
		/// <summary>
		/// Создаёт объект контрола сравнения текста.
		/// </summary>
		/// <param name="engineId">Идентификатор компоненты сравнения.</param>
		/// <param name="language">Несжатый язык программирования (например Sql).</param>
		/// <returns>Объект контрола сравнения текста.</returns>
		ITextCompareControl CreateControl(string engineId, object language);
		/// <summary>
		/// Возвращает предопределённую компоненту по её уникальному ID.
		/// </summary>
		/// <param name="engineId">Идентификатор компоненты сравнения.</param>
		/// <returns>Объект компоненты.</returns>
		ITextCompareEngine GetEngine(TextCompareEngineType engineId);
		/// <summary>
		/// Возвращает набор всех компонентов.
		/// </summary>
    ITextCompareEngine[] GetEngines();
	}
	#endregion

	#region BlendButtons enum
	/// <summary>
	/// Кнопки переключения.
	/// </summary>
  [PyObject(WrapInList = true)]
  public enum BlendButtons
	{
		/// <summary>
		/// Numeric values are fixed explicitly.
		/// </summary>
		IP = 0,
		TCS = 1,
	}
	#endregion

	#region ISupportSplittedLayout interface
	/// <summary>
	/// A document editor split into several views, one of them the main view.
	/// </summary>
	public interface ISupportSplittedLayout
	{
		/// <summary>
		/// Загружает или востанавливает виды.
		/// </summary>
		bool IsLayoutActive { get; set; }
		/// <summary>
		/// Если true, то на главном виде устанавливается, на остальные снимается Dock = Fill.
		/// Если false, то на главном устанавливается Dock = Fill, на остальные максимальный размер Максимального размера
		/// </summary>
		bool IsMainViewProminent { get; set; }
		/// <summary>
		/// Главный вид.
		/// </summary>
		IDocumentView MainView { get; set; }
		/// <summary>
		/// Список видов не являющиеся главными.
		/// </summary>
		IList<IDocumentView> VisibleViews { get; }
		/// <summary>
		/// Объём пространства редактируемый пользователем.
		/// Размер устанавливается функцией DoStateChanged.
		/// </summary>
		int MainViewSpace { get; set; }
		/// <summary>
		/// Главный вид имеет кнопку перехода на другой вид.
		/// </summary>
		bool IsMainViewButtonIsolated { get; }
		/// <summary>
		/// Расположение кнопок вида.
		/// </summary>
		Alignment ViewButtonsPosition { get; }
		/// <summary>
		/// Поддерживается переключение между видами.
		/// </summary>
		bool CanSwapViews { get; }
		/// <summary>
		/// Поддерживается скрытие дополнительных видов.
		/// </summary>
		bool CanHideAdditionalViews { get; }
		/// <summary>
		/// Поддерживается переключение видов.
		/// </summary>
		bool CanChangeViewVisibility { get; }
		/// <summary>
		/// Главный вид виден.
		/// </summary>
		bool IsMainViewButtonVisible { get; }

		/// <summary>
		/// Получить набор команд переключения видов.
		/// </summary>
		/// <returns>Набор команд.</returns>
		ICollection<CommandInfo> GetCommands(ICommand parentCommand);
		/// <summary>
		/// Получить набор команд перключения видов в диалоговое окно.
		/// </summary>
		/// <returns>Набор команд.</returns>
		ICollection<CommandInfo> GetCommandsForDialogWindow(ICommand parentCommand);

		/// <summary>
		/// Raised once the views have been built.
		/// </summary>
		event EventHandler ViewsCreated;
		/// <summary>
		/// Raised with the view that became current.
		/// </summary>
		event EventHandler<EventArgs<IDocumentView>> ViewChanged;
	}
	#endregion

	#region ISplittableEditor Interface
	/// <summary>
	/// Editor that can be split into several controls; ActiveEditor is the one that has focus.
	/// </summary>
	public interface ISplittableEditor
	{
		Control ActiveEditor { get; }
		/// <summary>
		/// Raised with each control that is added by a split.
		/// </summary>
		event EventHandler<ControlEventArgs> SplitEditorAdded;

		/// <summary>
		/// All split parts, including the active one.
		/// </summary>
		IEnumerable<Control> Editors { get; }
	}
	#endregion

	#endregion
}
