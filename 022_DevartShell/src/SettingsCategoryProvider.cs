/*
 * Predefines five user settings categories as attribute subclasses. Each fixes its id, the
 * resource keys for its name and description, the resource type those keys are read from, and its
 * place in a tree formed by Parent ids and ordered by Order. General (Order 0) and Options (Order
 * 1) have no parent. Environment and TextEditor sit under Options, and Documents sits under
 * Environment.
 */
using System.ComponentModel.Composition;
using System.Resources;

namespace Devart.Shell
{
	public class GeneralUserSettingsCategory : UserSettingsCategoryAttribute
	{
		public const string Category = "General";

		public GeneralUserSettingsCategory()
			: base(Category)
		{
			Name = "UserSettings_GeneralCaption";
			Description = "UserSettings_GeneralDescription";
			// Name and Description hold resource keys, not display text, and are resolved against
			// this resource type.
			Resource = typeof(ShellSR);
			Order = 0;
		}
	}

	public class OptionsUserSettingsCategory : UserSettingsCategoryAttribute
	{
		public const string Category = "Options";

		public OptionsUserSettingsCategory()
			: base(Category)
		{
			Name = "UserSettings_OptionsCaption";
			Description = "UserSettings_OptionsDescription";
			Resource = typeof(ShellSR);
			Order = 1;
		}
	}

	public class EnvironmentUserSettingsCategory : UserSettingsCategoryAttribute
	{
		public const string Category = "Environment";

		public EnvironmentUserSettingsCategory()
			: base(Category)
		{
			Name = "OptionsForm_Environment";
			Description = "OptionsForm_EnvironmentDescription";
			Resource = typeof(ShellSR);
			// Parent is the literal string that equals OptionsUserSettingsCategory.Category. Order
			// is left at its default of 0.
			Parent = "Options";
		}
	}

	public class TextEditorUserSettingsCategory : UserSettingsCategoryAttribute
	{
		public const string Category = "TextEditor";

		public TextEditorUserSettingsCategory()
			: base(Category)
		{
			Name = "UserSettings_TextEditorCaption";
			Description = "UserSettings_TextEditorDescription";
			// Its texts are looked up in TextEditorSR, unlike the other four categories, which use
			// ShellSR.
			Resource = typeof(TextEditorSR);
			Parent = "Options";
			Order = 10;
		}
	}

	public class DocumentsUserSettingsCategory : UserSettingsCategoryAttribute
	{
		public const string Category = "Documents";

		public DocumentsUserSettingsCategory()
			: base(Category)
		{
			Name = "OptionsForm_Documents";
			Description = "OptionsForm_DocumentsDescription";
			Resource = typeof(ShellSR);
			// Nests two levels deep: Documents sits under Environment, which sits under Options.
			Parent = "Environment";
			Order = 30;
		}
	}
}
