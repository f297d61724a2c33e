using System.Drawing;
using Devart.SytaTor.Debugger.SqlServer;
using Xunit;

namespace Devart.SytaTor.Debugger.Tests
{
  /// <summary>
  /// The SQL Server debugger places a breakpoint set on a line of a procedure's text at the statement the server
  /// reports there (its spans: a line and byte offsets into the text).
  /// </summary>
  public class DebugSourceTests
  {
    private const string Text = "CREATE PROCEDURE dbo.GetOrders AS\r\nBEGIN\r\n  SELECT 1;\r\n\r\n  SELECT 2;\r\nEND";

    private static DebugSpan Span(uint line, string statement)
    {
      int start = Text.IndexOf(statement);
      return new DebugSpan { StartLine = line, StartOffset = (uint)start * 2, EndOffset = (uint)(start + statement.Length - 1) * 2 };
    }

    [Fact]
    public void BreakpointPositionsMoveToTheStatementOfTheServersSpans()
    {
      DebugSpan first = Span(3, "SELECT 1;"), second = Span(5, "SELECT 2;");
      DebugSource source = new DebugSource(Text, new[] { first, second }, Point.Empty);

      Assert.Equal(Rectangle.FromLTRB(2, 2, 11, 2), source.GetRange(first));
      Assert.Equal(Rectangle.FromLTRB(2, 4, 11, 4), source.GetRange(second));

      // On a statement's line, before it, inside it, and on the empty line after it.
      Assert.Equal(first, source.FindNearestLocation(new Point(0, 2)).Value.Span);
      Assert.Equal(first, source.FindNearestLocation(new Point(5, 2)).Value.Span);
      DebugLocation next = source.FindNearestLocation(new Point(0, 3)).Value;
      Assert.Equal(second, next.Span);
      Assert.Equal(new Point(2, 4), next.EditorRange.Location);

      // After the last statement there is none to move to; a span the server never gave is not found.
      Assert.Null(source.FindNearestLocation(new Point(0, 5)));
      Assert.Null(source.FindLocation(Span(1, "dbo.GetOrders")));
    }
  }
}
