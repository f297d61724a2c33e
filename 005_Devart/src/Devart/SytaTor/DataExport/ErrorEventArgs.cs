/*
 * Carries an exception and retry flag, with null as the base's first argument.
 */
using System;

namespace Devart.SytaTor.DataExport
{
	internal class ErrorEventArgs : RowErrorEventArgs
	{
		internal ErrorEventArgs(Exception exception, bool allowRetry)
			: base(null, exception, allowRetry)
		{
		}
	}
}
