/*
 * Configures the text view model to use the HTML editor while keeping the data in text format.
 */
namespace Devart.SytaTor
{

    class HtmlLobViewModel : TextLobViewModel
    {
        #region Constructors

        public HtmlLobViewModel() : base(Devart.Shell.TextEditorType.Html)
        {
        }

        #endregion

        #region Properties

        public override LobFormat NativeFormat => LobFormat.Text;

        #endregion
    }

}
