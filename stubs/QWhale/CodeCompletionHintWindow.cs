// Stand-in for the QWhale syntax editor (not served): the code completion hint window of the syntax
// edit, as the text editor (024) uses it: a popup control that is never shown.
using System.Windows.Forms;

namespace QWhale.Editor.CodeCompletion
{
  public class CodeCompletionHintWindow : ICodeCompletionWindow
  {
    public Control PopupControl { get; } = new Panel();
    public bool Visible => false;
    public void Close(bool accept) { }
  }
}
