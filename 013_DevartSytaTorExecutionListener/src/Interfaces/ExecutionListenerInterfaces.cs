using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using Devart.Shell;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
using Devart.SytaTor.SqlComplete;

namespace Devart.SytaTor.ExecutionListener.Interfaces
{
	/// <summary>
	/// Told of each script before it runs (and may cancel it) and of each query after it ran.
	/// </summary>
	public interface IExecutionListener
	{
		void BeforeExecution(BeforeScriptExecuteEventArgs args);

		void AfterExecution(QueryExecutedEventArgs args);
	}

	[Guid("BECAD0B6-0A83-4B43-B489-CFFAA5EA27B4")]
	public interface IExecutionListenerService
	{
		void RegistrateListener(IExecutionListener listener);
	}

	/// <summary>
	/// The listener that checks a script against the warning rules before it runs.
	/// </summary>
	[Guid("773EFF3B-3CA2-4FDC-A109-CB30019814D3")]
	public interface IExecutionWarningsManager
	{
	}

	/// <summary>
	/// Walks the script of the context with the rules; a rule that fires throws ExecutionWarningException.
	/// </summary>
	public interface IExecutionWarningsParser
	{
		void Parse(IParsingContext context);
	}

	public interface ICreateExecutionWarningsParserStrategy
	{
		IExecutionWarningsParser CreateParser(Guid providerId);
	}

	/// <summary>
	/// What the rules read while a script is checked; Database follows the USE statements.
	/// </summary>
	public interface IParsingContext
	{
		string Text { get; }

		IExecutionWarningsOptions Options { get; }

		IConnectionCategoryService ConnectionCategoryService { get; }

		Guid CategoryId { get; }

		Guid ProviderId { get; }

		string Database { get; set; }

		string Server { get; }

		bool IgnoreWarnings { get; set; }
	}

	/// <summary>
	/// A warning rule, made by its RuleDefinition for one script.
	/// </summary>
	public interface IRule
	{
	}

	public interface IExecutionTransactionService
	{
		int GetOpenTransactionCount(IDbConnection connection, string database, string providerId);
	}
}

namespace Devart.SytaTor.SqlComplete
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// The category (environment) a server and database belong to.
	/// </summary>
	public interface IConnectionCategory
	{
		Guid CategoryId { get; }
	}

	[Guid("17D3F712-FF00-40A4-8AF2-C5BC96D55466")]
	public interface IConnectionCategoryService
	{
		IConnectionCategory FindCategory(string server, string database);
	}
}
