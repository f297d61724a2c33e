/*
 * Registers the same execution history option page twice, as two empty subclasses of
 * ExecutionHistoryOptionPage that share Id, Order, Name and resource type but name different
 * Feature values.
 */
using System.ComponentModel;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;

namespace Devart.SytaTor.ExecutionHistory.Ui
{
   /// <summary>
   /// Unlike the registration below, this one also sets Category and carries the two page category
   /// attributes.
   /// </summary>
   [OptionPage(
      Id = "ExecutionHistoryOptionsPage",
      Order = 60,
      Category = "Documents",
      Name = "ExecutionHistoryOptionsBranch",
      Resource = typeof(ExecutionHistorySR),
      Feature = "SytaTorStudioOptionsPage")]
   [EnvironmentOptionPageCategory]
   [DocumentsOptionPageCategory]
   internal class SytaTorStudioExecutionHistoryOptionPage : ExecutionHistoryOptionPage
   {
   }

   [OptionPage(
      Id = "ExecutionHistoryOptionsPage",
      Order = 60,
      Name = "ExecutionHistoryOptionsBranch",
      Resource = typeof(ExecutionHistorySR),
      Feature = "SqlCompleteOptionsPage")]
   internal class SqlCompleteExecutionHistoryOptionPage : ExecutionHistoryOptionPage
   {
   }

}
