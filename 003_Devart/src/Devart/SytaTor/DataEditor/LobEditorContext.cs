/*
 * Empty marker type whose attribute registers a "LobEditor" shortcut context.
 */
using Devart.Shell;

namespace Devart.SytaTor.DataEditor
{
	[ShortcutContext(Id = "LobEditor", Name = "ContextLobEditor", Resource = typeof(DataEditorSR))]
	class LobEditorContext : IShortcutContextComponent
	{
	}
}
