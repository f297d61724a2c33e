/*
 * Sets the From and To labels, menu captions and export button text from resources. The
 * found-count label gets the raw format string here; UpdateFoundCount later fills in the count.
 */
namespace Devart.SytaTor.ExecutionHistory
{
  partial class ExecutionHistoryView
  {
    void InitializeStrings()
    {
      lciFrom.Text = ExecutionHistoryRes.ExecutionHistoryView_lciFrom_Text;
      lciTo.Text = ExecutionHistoryRes.ExecutionHistoryView_lciTo_Text;
      lciQueryExecutionsFound.Text = ExecutionHistoryRes.ExecutionHistoryView_lciQueryExecutionsFound_Text;
      miEditQuery.Caption = ExecutionHistoryRes.ExecutionHistoryView_miEditQuery_Caption;
      miCopyToClipboard.Caption = ExecutionHistoryRes.ExecutionHistoryView_miCopyToClipboard_Caption;
      btExportToCsv.Text = ExecutionHistoryRes.ExecutionHistoryView_btExportToCsv_Text;
    }
  }
}
