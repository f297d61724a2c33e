using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Devart.SytaTor.Interfaces
{
	/// <summary>
	/// A connection to an ODBC or OLE DB data source that data is imported from or exported to: its tables and views
	/// (name and quoted name) and its commands. Registered in the container by provider name ("Odbc", "Oledb").
	/// </summary>
	public interface IDbProviderAdapter : IDisposable
	{
		string ConnectionString { get; set; }

		IDictionary<string, string> Tables { get; }

		IDictionary<string, string> Views { get; }

		void Connect();

		void Reset();

		DbCommand CreateSpecificCommand();
	}

	/// <summary>
	/// A provider adapter that asks for a password through AuthRequired when its data source needs one.
	/// </summary>
	public interface IAuthRequiredDbProviderAdapter
	{
		event EventHandler<AuthEventArgs> AuthRequired;
	}

	/// <summary>
	/// A provider adapter that keeps the password its data source was opened with.
	/// </summary>
	public interface IPasswordHolderProviderAdapter
	{
		string Password { get; }
	}
}
