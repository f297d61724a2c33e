/*
 * Carries the data for an informational or error message event. The constructor sets all three
 * values, and the private setters keep them fixed afterwards, so handlers can only read whether to
 * show the message, its text and whether it reports an error.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExportImport.DataImport.Interfaces
{
	internal class InfoMessageEventArgs : EventArgs
	{
		private bool show;

		private bool isError;

		private string message;

		public bool Show
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return show;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				show = value;
			}
		}

		public bool IsError
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isError;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				isError = value;
			}
		}

		public string Message
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return message;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				message = value;
			}
		}

		/// <summary>
		/// Arguments arrive as show, message, isError, which is not the property order, and message
		/// is stored without any null check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InfoMessageEventArgs(bool show, string message, bool isError)
		{
			Show = show;
			Message = message;
			IsError = isError;
		}
	}
}
