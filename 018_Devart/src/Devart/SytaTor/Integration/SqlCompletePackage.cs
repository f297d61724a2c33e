using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Drawing.Design;
using System.ComponentModel.Design;
using Devart.Shell;
using EnvDTE;

namespace Devart.SytaTor.Integration {
#pragma warning disable 0612
	/// <summary>
	/// The only package that provides tool windows: four float at 50,50 beside the same target
	/// window, and the data viewer docks tabbed on the left of another. It also auto-loads in two
	/// contexts and supplies a command table resource.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#110", "#112", "6.16.4", IconResourceID = 115)]
	[Guid("E3D67C28-293C-4843-845F-97BE1720CDE7")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideToolWindow(typeof(DocumentOutlinePane), Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", PositionX = 50, PositionY = 50, Width = 150, Height = 350)]
	[ProvideToolWindow(typeof(DocumentSessionPane), Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", PositionX = 50, PositionY = 50, Width = 150, Height = 350)]
	[ProvideToolWindow(typeof(DataViewerPane), Window = "{34e76e81-ee4a-11d0-ae2e-00a0c90fffc3}", PositionX = 50, PositionY = 50, Width = 600, Height = 350, Style = Microsoft.VisualStudio.Shell.VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Left)]
	[ProvideToolWindow(typeof(FindInvalidObjectsPane), Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", PositionX = 50, PositionY = 50, Width = 600, Height = 800)]
	[ProvideToolWindow(typeof(ExecutionHistoryPane), Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", PositionX = 50, PositionY = 50, Width = 600, Height = 800)]
	[ProvideMenuResource("SqlCompleteMenus.ctmenu", 1)]
	public sealed class SqlCompletePackage : SqlVsPackage {

	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Auto-loads in the same two contexts as the first package and supplies its own menu resource,
	/// with no tool windows.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#120", "#122", "2.2.60.0", IconResourceID = 125)]
	[Guid("5FEC2E68-A10B-40D0-84EF-5E5D9D04F8EF")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideMenuResource("SqlSearchMenus.ctmenu", 1)]
	public sealed class SqlSearchPackage : SqlVsPackage {

	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Same shape as the search package: two auto-load contexts and its own menu resource.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#130", "#132", "1.3.63.0", IconResourceID = 135)]
	[Guid("78C5B4FA-95C5-43C9-95DC-31C41F46672C")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideMenuResource("TestSupportMenus.ctmenu", 1)]
	
	public sealed class SqlTestSupportPackage : SqlVsPackage {

	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Auto-loads in both contexts but registers no menu resource or tool windows.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#140", "#142", "1.3.71.0", IconResourceID = 145)]
	[Guid("9198588B-92E0-4483-83C2-D8696D4735F8")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]	
	public sealed class SourceControlPackage : SqlVsPackage {
	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Registration matches the previous package apart from its own GUID, resource IDs and version.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#150", "#152", "1.3.62.0", IconResourceID = 155)]
	[Guid("8C46DEF6-95D7-4F9A-93D5-98F9FAAC0DA2")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]	
	public sealed class DataPumpPackage : SqlVsPackage {
	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Also two auto-load contexts, with no menu or tool windows.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#160", "#162", "1.3.82.0", IconResourceID = 165)]
	[Guid("0C198767-5D02-4406-A1A2-7BEF2DD520AE")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	public sealed class IndexManagerPackage : SqlVsPackage {
	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// From here on, packages auto-load in only the first of the two contexts and register nothing
	/// beyond product information.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#170", "#172", "4.0.78.0", IconResourceID = 175)]
	[Guid("8B8C870A-0F6B-4FAD-A948-6320A2124BF7")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	public sealed class DataGenerationPackage : SqlVsPackage {
	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Single auto-load context, product information only.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#180", "#182", "4.3.87.0", IconResourceID = 185)]
	[Guid("2886185F-CBCB-483F-B83B-7CA6BCDAEEC3")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	public sealed class DataComparePackage : SqlVsPackage {
	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Single auto-load context, product information only.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#190", "#192", "4.4.68.0", IconResourceID = 195)]
	[Guid("3F52149C-3BC8-451F-A515-01BF6A812079")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	public sealed class SchemaComparePackage : SqlVsPackage {

	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Uses resource IDs in the 210 range while the following package uses the 200 range; each
	/// package's name, description and icon IDs stay within its own block.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#210", "#212", "1.2.80.0", IconResourceID = 215)]
	[Guid("F23F5914-6795-4CAA-A9A4-BD9E405B0DCB")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	public sealed class DocumenterPackage : SqlVsPackage {
	}
#pragma warning restore 0612
#pragma warning disable 0612
	/// <summary>
	/// Single auto-load context, product information only.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[InstalledProductRegistration("#200", "#202", "1.0.29.0", IconResourceID = 205)]
	[Guid("EC5E6241-A072-4554-96F2-06BFBA70310F")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	
	public sealed class MonitorPackage : SqlVsPackage {

	}
#pragma warning restore 0612
}
