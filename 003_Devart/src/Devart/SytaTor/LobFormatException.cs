using System;

namespace Devart.SytaTor
{
	/// <summary>
	/// Describes wrong format exceptions
	/// </summary>
	public class LobFormatException: Exception
	{
		/// <summary>
		/// Creates a new instance of the LobFormatException
		/// </summary>
		public LobFormatException()
			: base()
		{
		}
	}
}
