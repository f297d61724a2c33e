using System.Collections.Generic;
using Devart.SytaTor.FindInvalidObjects.Models;
using Xunit;

namespace Devart.SytaTor.FindInvalidObjects.Tests
{
  public class InvalidObjectResultsTests
  {
    [Fact]
    public void ResultsKeepTheirSourceAndErrorsUntilDisposed()
    {
      // Two invalid objects in two databases, the second with two errors, as the searchers build them.
      var view = new InvalidObjectModel { Id = 1, FullName = "[Sales].[dbo].[vOrders]", Type = "View", SourceText = "CREATE VIEW dbo.vOrders AS SELECT * FROM dbo.Orders2" };
      view.FullNameParts.Add("database", "Sales");
      view.Errors.Add(new InvalidObjectError { Message = "Invalid object name 'dbo.Orders2'", BrokenObjectName = "dbo.Orders2" });
      var procedure = new InvalidObjectModel { Id = 2, FullName = "[Stock].[dbo].[pMove]", Type = "Procedure", SourceText = "CREATE PROCEDURE dbo.pMove AS EXEC dbo.pLog" };
      procedure.FullNameParts.Add("database", "Stock");
      procedure.Errors = new List<InvalidObjectError>
      {
        new InvalidObjectError { Message = "Invalid object name 'dbo.Items'", BrokenObjectName = "dbo.Items" },
        new InvalidObjectError { Message = "Could not find stored procedure 'dbo.pLog'", BrokenObjectName = "dbo.pLog", Type = ErrorType.NonCritical }
      };

      Assert.Equal("CREATE VIEW dbo.vOrders AS SELECT * FROM dbo.Orders2", view.SourceText);
      Assert.Equal("Critical Error: Invalid object name 'dbo.Orders2'", view.Errors[0].ToString());
      Assert.Equal(new[] { "Critical Error: Invalid object name 'dbo.Items'", "Non Critical Error: Could not find stored procedure 'dbo.pLog'" },
        procedure.Errors.ConvertAll(e => e.ToString()));

      // Disposing a result drops its text and leaves the other's.
      view.Dispose();
      Assert.Null(view.SourceText);
      Assert.Equal("CREATE PROCEDURE dbo.pMove AS EXEC dbo.pLog", procedure.SourceText);
    }
  }
}
