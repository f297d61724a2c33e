// Stand-in for the QWhale syntax editor (not served): the word-wrap contract of the display lines
// that the text editor (024) calls, written from that caller.
namespace QWhale.Editor
{
  public interface IWordWrap
  {
    void UpdateWordWrap();
  }
}
