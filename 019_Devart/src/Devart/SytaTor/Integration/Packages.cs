/*
 * Declares ten sealed Visual Studio package classes, each deriving from SqlVsPackage with only an
 * empty public constructor, so their runtime behavior comes from the base class. The attributes
 * carry what gets registered for each package: its own package GUID, a product name and
 * description as resource string IDs, a product version, an icon resource, optional menu and tool
 * window resources, and the UI contexts that trigger background auto-load. Every package allows
 * background loading and uses managed resources only.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	/// <summary>
	/// The product strings use the "#" resource-ID form, with IDs following a per-package pattern
	/// of base, base+2 for the description and base+5 for the icon (110, 112 and 115 here). This is
	/// the only package that declares tool windows: five panes, each with an initial size and
	/// position and docked against the window named by its Window GUID, with the data viewer tabbed
	/// on the left.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#110", "#112", "6.16.4", IconResourceID = 115)]
	[ProvideMenuResource("SqlCompleteMenus.ctmenu", 1)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideToolWindow(typeof(DataViewerPane), Orientation = ToolWindowOrientation.Left, PositionX = 50, PositionY = 50, Width = 600, Height = 350, Style = VsDockStyle.Tabbed, Window = "{34e76e81-ee4a-11d0-ae2e-00a0c90fffc3}")]
	[ProvideToolWindow(typeof(DocumentSessionPane), PositionX = 50, PositionY = 50, Width = 150, Height = 350, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[ProvideToolWindow(typeof(ExecutionHistoryPane), PositionX = 50, PositionY = 50, Width = 600, Height = 800, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[ProvideToolWindow(typeof(FindInvalidObjectsPane), PositionX = 50, PositionY = 50, Width = 600, Height = 800, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[ProvideToolWindow(typeof(DocumentOutlinePane), PositionX = 50, PositionY = 50, Width = 150, Height = 350, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[Guid("E3D67C28-293C-4843-845F-97BE1720CDE7")]
	public sealed class SqlCompletePackage : SqlVsPackage
	{
		/// <summary>
		/// Visual Studio creates a registered package through its public parameterless constructor,
		/// so the constructor stays even though it is empty.
		/// </summary>
		public SqlCompletePackage()
		{
		}
	}

	/// <summary>
	/// Registers its own menu resource, at version 1 like the package above, but no tool windows.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#120", "#122", "2.2.60.0", IconResourceID = 125)]
	[ProvideMenuResource("SqlSearchMenus.ctmenu", 1)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("5FEC2E68-A10B-40D0-84EF-5E5D9D04F8EF")]
	public sealed class SqlSearchPackage : SqlVsPackage
	{
		public SqlSearchPackage()
		{
		}
	}

	/// <summary>
	/// Follows the same pattern with IDs 130, 132 and 135 and its own menu resource.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#130", "#132", "1.3.63.0", IconResourceID = 135)]
	[ProvideMenuResource("TestSupportMenus.ctmenu", 1)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("78C5B4FA-95C5-43C9-95DC-31C41F46672C")]
	public sealed class SqlTestSupportPackage : SqlVsPackage
	{
		public SqlTestSupportPackage()
		{
		}
	}

	/// <summary>
	/// From here on no package declares a menu resource, and the remaining packages differ only in
	/// IDs, version and auto-load contexts.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#140", "#142", "1.3.71.0", IconResourceID = 145)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("9198588B-92E0-4483-83C2-D8696D4735F8")]
	public sealed class SourceControlPackage : SqlVsPackage
	{
		public SourceControlPackage()
		{
		}
	}

	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#150", "#152", "1.3.62.0", IconResourceID = 155)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("8C46DEF6-95D7-4F9A-93D5-98F9FAAC0DA2")]
	public sealed class DataPumpPackage : SqlVsPackage
	{
		public DataPumpPackage()
		{
		}
	}

	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#160", "#162", "1.3.82.0", IconResourceID = 165)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("0C198767-5D02-4406-A1A2-7BEF2DD520AE")]
	public sealed class IndexManagerPackage : SqlVsPackage
	{
		public IndexManagerPackage()
		{
		}
	}

	/// <summary>
	/// Unlike the packages above, this one and the three after it auto-load only in the second UI
	/// context, not in the braced one.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#170", "#172", "4.0.78.0", IconResourceID = 175)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("8B8C870A-0F6B-4FAD-A948-6320A2124BF7")]
	public sealed class DataGenerationPackage : SqlVsPackage
	{
		public DataGenerationPackage()
		{
		}
	}

	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#180", "#182", "4.3.87.0", IconResourceID = 185)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("2886185F-CBCB-483F-B83B-7CA6BCDAEEC3")]
	public sealed class DataComparePackage : SqlVsPackage
	{
		public DataComparePackage()
		{
		}
	}

	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#190", "#192", "4.4.68.0", IconResourceID = 195)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("3F52149C-3BC8-451F-A515-01BF6A812079")]
	public sealed class SchemaComparePackage : SqlVsPackage
	{
		public SchemaComparePackage()
		{
		}
	}

	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#210", "#212", "1.2.80.0", IconResourceID = 215)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("F23F5914-6795-4CAA-A9A4-BD9E405B0DCB")]
	public sealed class DocumenterPackage : SqlVsPackage
	{
		public DocumenterPackage()
		{
		}
	}
}
