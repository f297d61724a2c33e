using System;

namespace Devart.SytaTor.Interfaces
{
	/// <summary>
	/// Asks the handler for the password of a data source that needs one (an Access database); the handler sets Password.
	/// </summary>
	public class AuthEventArgs : EventArgs
	{
		public string Password { get; set; }
	}
}
