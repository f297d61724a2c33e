// Stand-in for the QWhale syntax editor (not served): the word-wrap contract of the display lines
// that the shell's text editor calls, written from that caller.
namespace QWhale.Editor
{
  public interface IWordWrap
  {
    void UpdateWordWrap();
  }
}
