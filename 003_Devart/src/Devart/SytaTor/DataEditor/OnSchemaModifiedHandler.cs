/*
 * Registers two shortcut contexts, DataEditor and LobEditor, and eight shortcut scheme add-ons.
 * The context classes have no members; their attributes alone define them, and their names resolve
 * through the DataEditorSR resource type. Each scheme class implements GetScheme by returning the
 * XML resource stream that FindResource locates by file name in the assembly defining
 * DataEditorModule.
 */
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.SytaTor.DataEditor
{
	[ShortcutContext(Id = "DataEditor", Name="ContextDataEditor", Resource = typeof(DataEditorSR))]
	class ContextDataEditor : IShortcutContextComponent
	{

	}

	[ShortcutContext(Id = "LobEditor", Name = "ContextLobEditor", Resource = typeof(DataEditorSR))]
	class ContextLobEditor : IShortcutContextComponent
	{
	}

	/// <summary>
	/// The scheme name in the attribute matches the resource file name ("Default" and
	/// "Default.xml"), so a new scheme needs both a class and an XML resource with the same name.
	/// </summary>
	[ShortcutSchemeAddon("Default")]
	class Default : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		/// <summary>
		/// Every scheme class repeats this lookup with only the file name changed.
		/// </summary>
		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "Default.xml");
		}

		#endregion
	}

	[ShortcutSchemeAddon("BDS")]
	class BDS : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "BDS.xml");
		}

		#endregion
	}

	[ShortcutSchemeAddon("Eclipse")]
	class Eclipse : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "Eclipse.xml");
		}

		#endregion
	}

	[ShortcutSchemeAddon("MSSMS")]
	class MSSMS : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "MSSMS.xml");
		}

		#endregion
	}

	[ShortcutSchemeAddon("OracleSqlDeveloper")]
	class OracleSqlDeveloper : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "OracleSqlDeveloper.xml");
		}

		#endregion
	}

	[ShortcutSchemeAddon("SqlNavigator")]
	class SqlNavigator : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "SqlNavigator.xml");
		}

		#endregion
	}

	[ShortcutSchemeAddon("Toad")]
	class Toad : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "Toad.xml");
		}

		#endregion
	}

	[ShortcutSchemeAddon("VC6")]
	class VC6 : IShortcutSchemeComponent
	{
		#region IShortcutSchemeComponent Members

		public System.IO.Stream GetScheme()
		{
			return Shell.Common.Utils.AssemblyUtils.FindResource(typeof(DataEditorModule).Assembly, "VC6.xml");
		}

		#endregion
	}
}
