using Xunit;

namespace Devart.SytaTor.Tests
{
  public class ListenerTests
  {
    [Fact]
    public void ListenerWarnsOfDeleteWithoutWhereBeforeTheScriptRunsAndLetsAHarmlessOneRun()
    {
      using (var addIn = new AddIn())
      {
        addIn.Answer(ExecutionWarningsSR.DontExecute);
        var args = QueryEditor.BeforeExecute("SELECT * FROM dbo.Orders;\r\nDELETE FROM dbo.Orders;");
        Assert.True(args.CancelExecution);
        Assert.Contains(string.Format(ExecutionWarningsSR.DeleteWithoutWhere, "dbo.Orders", 2), addIn.Message);

        addIn.Answer(ExecutionWarningsSR.DontExecute);
        args = QueryEditor.BeforeExecute("SELECT * FROM dbo.Orders;\r\nDELETE FROM dbo.Orders WHERE Id = 1;");
        Assert.False(args.CancelExecution);
        Assert.Null(addIn.Message);
      }
    }
  }
}
