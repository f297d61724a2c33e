using System.Xml;

namespace Devart.Shell
{
  /// <summary>
	/// Поддержка пользовательских настроек.
	/// </summary>
	/// <remarks>
	/// Настройки экспортируются и импортируются в формате XML.
	/// </remarks>
	public interface IUserSettings
	{
		/// <summary>
		/// Экспортирует настройки.
		/// </summary>
		/// <param name="category">Category пользовательских настроек.</param>
		/// <param name="writer">XmlTextWriter.</param>
		void ExportSettings(string category, XmlTextWriter writer);
		
		/// <summary>
		/// Импортирует настройки.
		/// </summary>
		/// <param name="category">Category пользовательских настроек.</param>
		/// <param name="reader">XmlTextReader.</param>
		void ImportSettings(string category, XmlTextReader reader);
		
		/// <summary>
		/// Сбрасывает настройки.
		/// </summary>
		/// <param name="category">Category пользовательских настроек.</param>
		void ResetSettings(string category);
	}
}
