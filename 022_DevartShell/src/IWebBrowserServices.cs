using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// Возможности сервиса управления WEB браузерами.
	/// </summary>
	[Guid("9617ADBE-6A64-4B15-828D-58656C3A261F")]
	public interface IWebBrowserService : IService
	{
		/// <summary>
		/// Навигирует WEB браузер по заданному адресу.
		/// </summary>
		/// <param name="url">Адрес, к которому совершается переход.</param>
		void Navigate(string url);

		/// <summary>
		/// Навигирует WEB браузер по заданному адресу c поиском заданных ключевых слов.
		/// </summary>
		/// <param name="url">Адрес, к которому совершается переход.</param>
		/// <param name="keywords">Ключевые слова для поиска в документе.</param>
		void NavigateAndFind(string url, string keywords);
		/// <summary>
		/// Создает WEB Browser.
		/// </summary>
		/// <returns>Возвращает созданный WEB Browser control.</returns>
		IWebBrowserControl CreateWebBrowserControl();

		/// <summary>
		/// Отображает WEB Browser с текущей страницей.
		/// </summary>
		void ShowBrowser();

		/// <summary>
		/// Raised when a page finishes loading, after Navigate.
		/// </summary>
		event EventHandler DocumentLoadComplete;

		/// <summary>
		/// Address of the current page.
		/// </summary>
		string Url { get; }
	}

	/// <summary>
	/// Embedded browser control; BeforeNavigate is raised before it leaves the current page.
	/// </summary>
	public interface IWebBrowserControl
	{
		/// <summary>
		/// Переадресация на указанный URL.
		/// </summary>
		/// <param name="url">URL ссылка.</param>
		void Navigate(string url);

		/// <summary>
		/// Subscribers can inspect a navigation before it happens.
		/// </summary>
		event EventHandler<BeforeNavigateEventArgs> BeforeNavigate;
	}
}
