/*
 * Declares a delegate that builds an ISummaryInfo from a summary operation and a handler for
 * starting internal operations.
 */
using Devart.SytaTor;
using Devart.SytaTor.SummaryControllers;

namespace SummaryOperations
{
	internal delegate ISummaryInfo SummaryInfoFactory( ISummaryOperation summaryInfoOperation, OnStartInternalOperationHandler startInternalOperationHandler );
}
