/*
 * Holds what parsing one script needs: the text, category, provider, server and database copied
 * from the before-execute event arguments, plus the warning options and the connection category
 * service. Every value is fixed at construction except Database and IgnoreWarnings, which any
 * holder of the context can change while it is in use.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.SytaTor.SqlComplete;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	/// <summary>
	/// Parsing context 
	/// </summary>
	/// <seealso cref="Devart.SytaTor.ExecutionListener.Interfaces.IParsingContext" />
	internal class ParsingContext : IParsingContext
	{
		private readonly string _text;
		private readonly IExecutionWarningsOptions _options;
		private readonly IConnectionCategoryService _connectionCategoryService;
		private readonly Guid _categoryId;
		private readonly Guid _providerId;
		/// <summary>
		/// Starts as the event's database but can be replaced through the Database setter, so it
		/// may later differ from args.Database.
		/// </summary>
		private string _database;
		private readonly string _server;
		/// <summary>
		/// False until a caller sets IgnoreWarnings.
		/// </summary>
		private bool _ignoreWarnings;

		public ParsingContext(BeforeScriptExecuteEventArgs args,
			IExecutionWarningsOptions options,
			IConnectionCategoryService connectionCategoryService)
		{
			_text = args.Text;
			_categoryId = args.CategoryId;
			_providerId = args.ProviderId;
			_database = args.Database;
			_server = args.Server;
			_options = options;
			_connectionCategoryService = connectionCategoryService;
		}

		public string Text
		{
			get { return _text; }
		}

		public IExecutionWarningsOptions Options
		{
			get { return _options; }
		}

		public IConnectionCategoryService ConnectionCategoryService
		{
			get { return _connectionCategoryService; }
		}

		public Guid CategoryId
		{
			get
			{
				return _categoryId;
			}
		}

		public Guid ProviderId
		{
			get
			{
				return _providerId;
			}
		}

		public string Database
		{
			get { return _database; }
			set { _database = value; }
		}

		public string Server
		{
			get { return _server; }
		}

		public bool IgnoreWarnings
		{
			get { return _ignoreWarnings; }
			set { _ignoreWarnings = value; }
		}
	}
}
