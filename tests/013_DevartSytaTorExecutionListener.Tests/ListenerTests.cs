using Xunit;

namespace Devart.SytaTor.Tests
{
  public class ListenerTests
  {
    [Fact]
    public void ListenerWarnsOfDeleteWithoutWhereBeforeTheScriptRunsAndLetsAHarmlessOneRun()
    {
      using (var shell = new AddIn())
      {
        var args = QueryEditor.BeforeExecute("SELECT * FROM dbo.Orders;\r\nDELETE FROM dbo.Orders;");
        // The warning is shown with its default answer, "Don't Execute".
        Assert.True(args.CancelExecution);
        Assert.Contains(string.Format(ExecutionWarningsSR.DeleteWithoutWhere, "dbo.Orders", 2), shell.Output);

        string shown = shell.Output;
        args = QueryEditor.BeforeExecute("SELECT * FROM dbo.Orders;\r\nDELETE FROM dbo.Orders WHERE Id = 1;");
        Assert.False(args.CancelExecution);
        Assert.Equal(shown, shell.Output);
      }
    }
  }
}
