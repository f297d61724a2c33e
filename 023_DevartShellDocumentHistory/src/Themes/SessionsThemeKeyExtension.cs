/*
 * Markup extension that supplies theme resource keys of type SessionsThemeKeys.
 */
using Devart.Shell.DocumentHistory;
using DevExpress.Xpf.Utils.Themes;

namespace Devart.Shell.DocumentHistory.Themes
{
	public class SessionsThemeKeyExtension : ThemeKeyExtensionBase<SessionsThemeKeys>
	{
	}
}
