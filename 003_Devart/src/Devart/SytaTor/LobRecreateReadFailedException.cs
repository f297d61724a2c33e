using System;

namespace Devart.SytaTor
{
	/// <summary>
	/// Describes stream recreate exceptions
	/// </summary>
	public class LobRecreateReadFailedException : ApplicationException
	{
		/// <summary>
		/// Creates a new instance of the LobRecreateReadFailedException
		/// </summary>
		public LobRecreateReadFailedException()
			: base()
		{
		}

		/// <summary>
		/// Creates a new instance of the LobRecreateReadFailedException initialized by source exception
		/// </summary>
		public LobRecreateReadFailedException(Exception ex)
			: base(string.Empty, ex)
		{
		}

		/// <summary>
		/// Creates a new instance of the LobRecreateReadFailedException initialized by message and source exception
		/// </summary>
		public LobRecreateReadFailedException(string message, Exception ex)
			: base(message, ex)
		{
		}
	}
}
