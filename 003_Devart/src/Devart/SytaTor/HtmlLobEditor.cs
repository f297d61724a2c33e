/*
 * Edits a large value as HTML text while reading it in plain text format.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using Devart.Shell;

    internal class HtmlLobEditor : TextLobEditor
    {
        public HtmlLobEditor() : base(TextEditorType.Html)
        {
        }
        public override LobFormat NativeFormat => LobFormat.Text;
    }
}
