/*
 * Empty marker type whose attribute registers a "DataEditor" shortcut context.
 */
using Devart.Shell;

namespace Devart.SytaTor.DataEditor
{
	[ShortcutContext(Id = "DataEditor", Name = "ContextDataEditor", Resource = typeof(DataEditorSR))]
	class DataEditorContext : IShortcutContextComponent
	{
	}
}
