using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Devart.SytaTor.Debugger.Tests
{
  /// <summary>The debugger prepares the same command again for each run of an unchanged text.</summary>
  public class DebugUtilsTests
  {
    [Fact]
    public void AnUnchangedTextResetsItsDecimalParameterToZeroBeforeTheSavedValuesReturn()
    {
      var command = new SqlCommand("SELECT @amount");
      command.Parameters.Add("@amount", SqlDbType.Decimal).Value = 12.5m;
      new DebugUtils().PrepareCommand(command, "SELECT @amount");
      Assert.Equal(decimal.Zero, command.Parameters[0].Value);
    }
  }
}
