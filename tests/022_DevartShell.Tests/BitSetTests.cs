using Devart.Shell.Common;
using Xunit;

namespace Devart.Shell.Tests
{
  public class BitSetTests
  {
    [Fact]
    public void ClearingTheWholeTopWordOfATwoWordSetKeepsTheLowWord()
    {
      // The mask's top word is all ones, so its inverse has a zero top word.
      var set = new BitSet(5, 7) & ~new BitSet(0, ulong.MaxValue);
      Assert.Equal(new BitSet(5), set);
    }
  }
}
