using System.Text.RegularExpressions;
using Devart.Shell.Common;
using Xunit;

namespace Devart.Shell.Tests
{
  public class PatternBuilderTests
  {
    [Fact]
    public void AParenthesisGroupDoesNotShiftTheTagNumbersOfTheReplacement()
    {
      // "(a|b)" groups, "{c}" is tag 1, which the replacement "\1" refers to.
      int tags;
      string pattern = PatternBuilder.MakeRegexPattern("(a|b){c}", out tags);
      Assert.Equal("xc", Regex.Replace("ac", pattern, "x" + PatternBuilder.MakeReplacePattern(@"\1", tags)));
    }
  }
}
