/*
 * Registers the ExecutionNotificationsOptions group as a user-settings option under the Documents
 * category, with caption and description keys looked up in ExecutionWarningsSR.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common;

/// <summary>
/// The class adds no behaviour of its own; these attributes carry the whole registration.
/// </summary>
[OptionsUserSettingsCategory]
[UserSettingsOption(
	"ExecutionNotificationsOptions", Category = "Documents",
	Name = "UserSettings_NotificationsCaption",
	Description = "UserSettings_NotificationsDescription",
	Resource = typeof(ExecutionWarningsSR))]
[UserSettingsProvider(Feature = "NotificationsOptionsPage")]
class NotificationsOptionsSettingsProvider : UserSettingsProvider
{
	[MethodImplAttribute(MethodImplOptions.NoInlining)]
	public NotificationsOptionsSettingsProvider()
		: base()
	{
	}
}
