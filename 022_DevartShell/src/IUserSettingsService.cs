using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// Интерфейс сервиса с пользовательскими настройками.
	/// </summary>
	public interface IUserSettingsService
	{
		/// <summary>
		/// Returns user settings to their defaults.
		/// </summary>
		void ResetSettings();
	}
}
