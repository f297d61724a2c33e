using System.Collections.Generic;
using System.IO;
using Devart.Shell.Common.FindReplace.Providers;
using Xunit;

namespace Devart.Shell.Tests
{
  public class TextByLinesProviderTests
  {
    [Fact]
    public void AReplaceStoppedOnTheFirstLineStillWritesTheLinesAfterIt()
    {
      // A replace in a file that is cancelled after its first line: the rest is copied unchanged.
      string file = Path.GetTempFileName();
      try
      {
        using (var provider = new TextByLinesProvider(new List<string> { "ab", "cd", "ef" }.GetEnumerator(), new StreamWriter(file)))
        {
          Assert.Equal("ab", provider[0]);
          Assert.Equal(1, provider.End.Y);
          provider.Replace("x", new TextSpan(0, 0, 1, 0));
        }
        Assert.Equal(new[] { "xb", "cd", "ef" }, File.ReadAllLines(file));
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}
