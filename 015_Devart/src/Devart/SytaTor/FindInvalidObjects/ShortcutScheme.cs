/*
 * Declares the FindInvalidObjects shortcut context, named from FindInvalidObjectsSR, and supplies
 * the Default shortcut scheme for it. GetScheme returns the Default.xml resource that
 * AssemblyUtils.FindResource locates in this assembly.
 */
using System.IO;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.FindInvalidObjects
{
	[ShortcutContextAttribute(Id = "FindInvalidObjects", Name = "FindInvalidObjectsShortcutContext",
		Resource = typeof(FindInvalidObjectsSR), Feature = "FindInvalidObjects")]
	class FindInvalidObjectsShortcutContext : IShortcutContextComponent { }

	[ShortcutSchemeAddon("Default", Feature = "FindInvalidObjects")]
	class DefaultShortcutScheme : IShortcutSchemeComponent
	{
		public Stream GetScheme()
		{
			return AssemblyUtils.FindResource(GetType().Assembly, "Default.xml");
		}
	}
}
