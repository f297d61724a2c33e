/*
 * Empty user-settings provider whose attributes register a Text page in the TextEditor category,
 * at order 0, using TextEditorSR resources.
 */
using Devart.Shell.Common;
using System.ComponentModel;

namespace Devart.Shell.OptionPages
{
	[TextEditorUserSettingsCategory()]
	[UserSettingsOption("Text", Category = "TextEditor", Name = "UserSettings_TextCaption", Order = 0,
		Description = "UserSettings_TextEditorDescription", Resource = typeof(TextEditorSR))]
	[UserSettingsProvider()]
	[OptionsUserSettingsCategory()]
	internal class TextEditorSettingsProvider : UserSettingsProvider
	{
		public TextEditorSettingsProvider()
		{
		}
	}
}
