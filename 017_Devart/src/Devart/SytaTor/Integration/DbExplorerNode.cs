using System;

using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration
{
	/// <summary>
	/// Default implementation of the <see cref="IDbExplorerNode"/> interface that enables to share information about database connection within sytaTor Studio.
	/// </summary>
	public class DbExplorerNode : IDbExplorerNode, IDbExplorerNodeConnectionProperties, ICloneable
	{
		public DbExplorerNode()
		{
		}

		/// <summary>
		/// Gets or sets the current connection string.
		/// </summary>
		/// <value>The connection string.</value>
		public string ConnectionString
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the instance name of the current connection.
		/// </summary>
		/// <value>The instance name.</value>
		public string InstanceName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of the server to which the current connection is made.
		/// </summary>
		/// <value>The name of the server.</value>
		public string ServerName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of a user who owns the current connection.
		/// </summary>
		/// <value>The name of the user.</value>
		public string User
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the password for the current connection.
		/// </summary>
		/// <value>The password.</value>
		public string Password
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of a database to which the current connection is made.
		/// </summary>
		/// <value>The name of the database.</value>
		public string DatabaseName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of a selected schema. Can be empty.
		/// </summary>
		/// <value>The name of the schema.</value>
		public string SchemaName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of a selected object. Can be empty.
		/// </summary>
		/// <value>The name of the object.</value>
		public string ObjectName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the value that indicates what type a node is.
		/// </summary>
		/// <value><c>True</c> if database node; otherwise returns <c>False</c>.</value>
		public bool IsDatabaseNode
		{
			get;
			set;
		}

		/// <summary>
		/// Produces a separate copy; SchemaName and IsDatabaseNode are not carried over, so a clone
		/// has a null schema and false for IsDatabaseNode.
		/// </summary>
		public object Clone()
		{
			return new DbExplorerNode()
			{
				ConnectionString = ConnectionString,
				InstanceName = InstanceName,
				DatabaseName = DatabaseName,
				ServerName = ServerName,
				User = User,
				Password = Password,
				ObjectName = ObjectName
			};
		}

    }
}
