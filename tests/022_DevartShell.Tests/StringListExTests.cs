using System.Threading.Tasks;
using Devart.Shell.Common;
using Xunit;

namespace Devart.Shell.Tests
{
  public class StringListExTests
  {
    [Fact]
    public void MixedLineBreaksKeepTheirTextAndOffsets()
    {
      // Text with both kinds of break, one of them the platform's own whichever it is.
      const string text = "a\r\nbb\nccc";
      var list = new StringListEx { Text = text };
      Assert.Equal(text, list.Text);
      Assert.Equal(text.Length, list.TextLength);

      // A line put in above the listed break and taken out again leaves each break on its own line.
      list.Insert(0, "z");
      Assert.Equal("z" + System.Environment.NewLine + text, list.Text);
      list.RemoveAt(0);
      Assert.Equal(text, list.Text);
      Assert.Equal(text.Length, list.TextLength);
    }

    [Fact]
    public void AnAddFromAnotherThreadWaitsForEndUpdate()
    {
      var list = new StringListEx();
      list.BeginUpdate();
      var add = Task.Run(() => list.Add("a"));
      bool addedDuringUpdate = add.Wait(300);
      list.EndUpdate();
      Assert.False(addedDuringUpdate);
      Assert.True(add.Wait(5000));
      Assert.Equal(new[] { "a" }, list);
    }
  }
}
