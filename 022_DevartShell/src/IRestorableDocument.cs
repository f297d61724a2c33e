using System;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// Интерфейс восстановления файла.
  /// </summary>
  /// <remarks>
  /// Используется для реализации функции автоматического
  /// сохранения модифицированных файлов и восстановления
  /// их после ошибок приложения.
  /// </remarks>
  [Obsolete("Удалить в будущем")]
  public interface IRestorableDocument
	{
		/// <summary>
		/// Writes the document to file; the result reports whether it was saved.
		/// </summary>
		bool SaveForRestore(string file);
		void RestoreDocument(string file, string cacheFile);
	}

	[Obsolete("Удалить в будущем")]
	public interface IRestorableDocumentEx : IRestorableDocument
	{
		/// <summary>
		/// True when the restored document should be marked as modified.
		/// </summary>
		bool RestoreModification { get; }
	}

	/// <summary>
	/// Интерфейс с поддержкой скейла у контрола.
	/// </summary>
	public interface IScalableControl
	{
		/// <summary>
		/// Called to rescale the control fonts.
		/// </summary>
		void PerformFontScaling();
	}
}
