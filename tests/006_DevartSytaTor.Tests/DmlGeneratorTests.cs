using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectControllers;
using Xunit;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// The statements of 006's DML generator, the base the SQL Server generator (007, not built yet) writes its literals on:
  /// the column list, the values of two rows, the SET list and the key condition.
  /// </summary>
  public class DmlGeneratorTests
  {
    private static List<DmlColumnInfo> Rows()
    {
      return new List<DmlColumnInfo>
      {
        new DmlColumnInfo("Id", "int", "int", new List<object> { 1 }, isConditional: true) { IsSelectable = true },
        new DmlColumnInfo("Name", "nvarchar", "nvarchar", new List<object> { "N'O''Brien'" }) { IsSelectable = true },
      };
    }

    private static string OneLine(string script)
    {
      return System.Text.RegularExpressions.Regex.Replace(script, @"\s+", " ").Trim();
    }

    [Fact]
    public void InsertUpdateAndDeleteNameTheTableColumnsAndKey()
    {
      DmlGenerator generator = new DmlGenerator(null);
      DmlParameters parameters = new DmlParameters("[dbo].[Customers]") { ObjectColumnsCount = 0 };

      Assert.Equal("INSERT INTO [dbo].[Customers](Id, Name) VALUES (1, N'O''Brien')", OneLine(generator.GenerateInsert(parameters, Rows())));
      string update = OneLine(generator.GenerateUpdate(parameters, Rows()));
      Assert.StartsWith("UPDATE [dbo].[Customers]", update);
      Assert.Contains("Name = N'O''Brien'", update);
      Assert.EndsWith("WHERE Id = 1", update);
      Assert.Equal("DELETE FROM [dbo].[Customers] WHERE Id = 1", OneLine(generator.GenerateDelete(parameters, new List<DmlColumnInfo> { Rows()[0] })));
      // No condition: the table is emptied.
      Assert.Equal("TRUNCATE TABLE [dbo].[Customers]", generator.GenerateDelete(parameters, new List<DmlColumnInfo>()));
    }
  }
}
