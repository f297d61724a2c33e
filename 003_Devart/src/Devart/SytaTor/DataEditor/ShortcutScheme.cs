/*
 * Supplies the keyboard shortcut schemes as streams, with one class per scheme name given in that
 * class's ShortcutSchemeAddon attribute. Each GetScheme looks up an XML resource by file name in
 * the assembly that holds DataEditorModule, so every scheme file has to be embedded in that
 * assembly. The classes share no state and differ only in the attribute name and the resource
 * name.
 */
using System.IO;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataEditor
{
	/// <summary>
	/// In every class here the attribute name matches the XML resource name, so a new scheme should
	/// keep the two in step.
	/// </summary>
	[ShortcutSchemeAddon("Default")]
	class DefaultShortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "Default.xml");
		}
	}

	[ShortcutSchemeAddon("BDS")]
	class BdsShortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "BDS.xml");
		}
	}

	[ShortcutSchemeAddon("Eclipse")]
	class EclipseShortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "Eclipse.xml");
		}
	}

	[ShortcutSchemeAddon("MSSMS")]
	class MSSMSShortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "MSSMS.xml");
		}
	}

	[ShortcutSchemeAddon("OracleSqlDeveloper")]
	class OracleSqlDeveloperShortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "OracleSqlDeveloper.xml");
		}
	}

	[ShortcutSchemeAddon("SqlNavigator")]
	class SqlNavigatorShortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "SqlNavigator.xml");
		}
	}

	[ShortcutSchemeAddon("Toad")]
	class ToadShortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "Toad.xml");
		}
	}

	[ShortcutSchemeAddon("VC6")]
	class Vc6Shortcuts : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "VC6.xml");
		}
	}
}
