/*
 * Declares callbacks for building summary info over several objects and for passing on inner
 * asynchronous operations as they start.
 */
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
    public delegate void OnStartInternalOperationHandler(IAsyncOperation internalOperation);

    internal delegate ISummaryInfo GetSummaryInfoForMultipleObjectsHandler(GetSummaryInfoForMultipleObjectsOperation summaryInfoOperation, OnStartInternalOperationHandler startInternalOperationHandler);
}
