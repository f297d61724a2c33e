/*
 * Builds one SQL script of CRUD procedures for a set of tables. Raw database objects are described
 * and turned into models lazily, one at a time, as the script is built. Up to four script builders
 * are resolved from the container once per run, keyed by service name and fed the matching
 * template options from the "CRUD" option group. Each table then gets select, insert, update and
 * delete sections in that order, with a use statement whenever the database changes. A template
 * error raised while a builder is created or run swaps in a placeholder that writes an error
 * message, so the rest of the script still builds; any other exception propagates.
 */
using Devart.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Antlr4.StringTemplate.Compiler;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.Controllers;
using Devart.SytaTor.DbObjects;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	/// <summary>
	/// Keeps only the container between calls; script builders are resolved anew by each Build
	/// call.
	/// </summary>
	public class CrudDirector
	{
		public CrudDirector(IIocContainer container)
		{
			this.container = container;
		}

		public Task<StringBuilder> BuildAsync(IEnumerable<IDbObject> tables, CancellationToken cancellationToken)
		{
			// The token is polled inside Build and is not given to Task.Run, so cancelling
			// completes the task with the partial text rather than a cancelled task.
			return Task.Run<StringBuilder>(() => this.Build(tables, cancellationToken));
		}

		public Task<StringBuilder> BuildAsync(IEnumerable<IDbObjectModel> tables, CancellationToken cancellationToken)
		{
			return Task.Run<StringBuilder>(() => this.Build(tables, cancellationToken));
		}

		public StringBuilder Build(IEnumerable<IDbObject> tables, CancellationToken cancellationToken)
		{
			// GetTablesWithMetadata is an iterator, so describing and transforming each table is
			// interleaved with writing its script as Build enumerates.
			return this.Build(this.GetTablesWithMetadata(tables, cancellationToken), cancellationToken);
		}

		private IEnumerable<IDbObjectModel> GetTablesWithMetadata(IEnumerable<IDbObject> tables, CancellationToken cancellationToken)
		{
			// Iterator bodies are deferred, so this guard runs on the first MoveNext inside Build,
			// not when the method is called.
			Guard.ArgumentNotNull(tables, "tables");
			IDbObjectDescriber dbObjectDescriber = this.container.Resolve<IDbObjectDescriber>(new object[0]);
			IDbObjectTransformer dbObjectTransformer = this.container.Resolve<IDbObjectTransformer>(new object[0]);
			foreach (IDbObject dbObject in tables)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}
				dbObjectDescriber.DescribeSingleObject(dbObject);
				// Checked again because describing can take long: a cancellation raised meanwhile
				// skips the transform and ends the sequence.
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}
				yield return dbObjectTransformer.ToModelFromDbObject(this.container, dbObject);
			}
			yield break;
		}

		private StringBuilder Build(IEnumerable<IDbObjectModel> tables, CancellationToken cancellationToken)
		{
			Guard.ArgumentNotNull<IEnumerable<IDbObjectModel>>(tables, "tables");
			// A group of another type throws InvalidCastException here; a null group passes the
			// cast and is caught by the guard below.
			CrudOptions crudOptions = (CrudOptions)ServiceManager.Options.GetOptionGroup("CRUD");
			Guard.ArgumentNotNull<CrudOptions>(crudOptions, "options");
			ISchemaObjectNameConverter schemaObjectNameConverter = this.container.Resolve<ISchemaObjectNameConverter>(new object[0]);
			// Builders 1 to 4 are insert, select, update and delete; each stays null when its
			// procedure is excluded and is reused for every table.
			IScriptBuilder scriptBuilder = null;
			IScriptBuilder scriptBuilder2 = null;
			IScriptBuilder scriptBuilder3 = null;
			IScriptBuilder scriptBuilder4 = null;
			if (crudOptions.IncludeInsertProcedure)
			{
				scriptBuilder = this.GetScriptBuilder("CRUD.InsertScriptBuilder", crudOptions.InsertOptions);
			}
			if (crudOptions.IncludeSelectProcedure)
			{
				scriptBuilder2 = this.GetScriptBuilder("CRUD.SelectScriptBuilder", crudOptions.SelectOptions);
			}
			if (crudOptions.IncludeUpdateProcedure)
			{
				scriptBuilder3 = this.GetScriptBuilder("CRUD.UpdateScriptBuilder", crudOptions.UpdateOptions);
			}
			if (crudOptions.IncludeDeleteProcedure)
			{
				scriptBuilder4 = this.GetScriptBuilder("CRUD.DeleteScriptBuilder", crudOptions.DeleteOptions);
			}
			// Last database a use statement was written for; null so the first table with a
			// database name emits one.
			string value = null;
			StringBuilder stringBuilder = new StringBuilder();
			foreach (IDbObjectModel dbObjectModel in tables)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}
				// Every model must be a TableModel, or this cast throws.
				TableModel tableModel = (TableModel)dbObjectModel;
				string text = tableModel.Database();
				// Example: tables in databases A, A, B, A emit use A, use B, use A again; a table
				// with an empty database name emits nothing and leaves the tracked name unchanged.
				if (!string.IsNullOrEmpty(text) && !string.Equals(value, text, StringComparison.Ordinal))
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder.AppendLine();
					}
					// The template is filled with the database name after validation by the name
					// converter.
					stringBuilder.AppendFormat(crudOptions.StatementUseTemplate, schemaObjectNameConverter.Validate(text, ValidateOptions.ValidateAll));
					value = text;
				}
				// Output order is select, insert, update, delete, which differs from the order the
				// builders were resolved in.
				if (crudOptions.IncludeSelectProcedure)
				{
					// Passed by ref so that a builder replaced after a template error stays
					// replaced for all remaining tables.
					this.AppendIndent(stringBuilder).Append(this.BuildProcedure(tableModel, ref scriptBuilder2, "SELECT"));
				}
				else
				{
					// The exclusion text is still written so every table keeps four sections.
					this.AppendIndent(stringBuilder).Append(SqlCompleteSR.CrudSelectProcedureExcluded);
				}
				if (crudOptions.IncludeInsertProcedure)
				{
					this.AppendIndent(stringBuilder).Append(this.BuildProcedure(tableModel, ref scriptBuilder, "INSERT"));
				}
				else
				{
					this.AppendIndent(stringBuilder).Append(SqlCompleteSR.CrudInsertProcedureExcluded);
				}
				if (crudOptions.IncludeUpdateProcedure)
				{
					this.AppendIndent(stringBuilder).Append(this.BuildProcedure(tableModel, ref scriptBuilder3, "UPDATE"));
				}
				else
				{
					this.AppendIndent(stringBuilder).Append(SqlCompleteSR.CrudUpdateProcedureExcluded);
				}
				if (crudOptions.IncludeDeleteProcedure)
				{
					this.AppendIndent(stringBuilder).Append(this.BuildProcedure(tableModel, ref scriptBuilder4, "DELETE"));
				}
				else
				{
					this.AppendIndent(stringBuilder).Append(SqlCompleteSR.CrudDeleteProcedureExcluded);
				}
			}
			return stringBuilder;
		}

		private IScriptBuilder GetScriptBuilder(string serviceName, TemplateOptions options)
		{
			IScriptBuilder result;
			try
			{
				// The container hands arguments on by position: the builders take the container first.
				result = this.container.Resolve<IScriptBuilder>(serviceName, new object[]
				{
					this.container,
					options
				});
			}
			catch (Exception ex)
			{
				// Looks for a TemplateException on the exception itself and then down its chain of
				// inner exceptions.
				Exception inner = ex.InnerException;
				TemplateException templateError = ex as TemplateException;
				while (templateError == null && inner != null)
				{
					templateError = (inner as TemplateException);
					inner = inner.InnerException;
				}
				if (templateError == null)
				{
					// Rethrowing with throw keeps the original stack trace for non-template
					// failures.
					throw;
				}
				// The placeholder is labelled with the procedure type, so each table shows which
				// template failed.
				result = new CrudDirector.ScriptBuilderTemplateError(this.GetProcedureType(serviceName));
			}
			return result;
		}

		private string BuildProcedure(TableModel model, ref IScriptBuilder scriptBuilder, string procedureType)
		{
			string result;
			try
			{
				result = scriptBuilder.Build(model);
			}
			catch (Exception ex)
			{
				// Unlike GetScriptBuilder, only the exception itself is checked here, not its
				// inner exceptions.
				TemplateException templateError = ex as TemplateException;
				if (templateError == null)
				{
					throw;
				}
				// Overwrites the caller's builder variable, so later tables get the error text
				// without running the failing template again.
				scriptBuilder = new CrudDirector.ScriptBuilderTemplateError(procedureType);
				result = scriptBuilder.Build(model);
			}
			return result;
		}

		/// <summary>
		/// Maps the four builder service names back to their procedure type; any other name throws
		/// InvalidOperationException.
		/// </summary>
		private string GetProcedureType(string serviceName)
		{
			if ("CRUD.InsertScriptBuilder" == serviceName)
			{
				return "INSERT";
			}
			if ("CRUD.SelectScriptBuilder" == serviceName)
			{
				return "SELECT";
			}
			if ("CRUD.UpdateScriptBuilder" == serviceName)
			{
				return "UPDATE";
			}
			if ("CRUD.DeleteScriptBuilder" == serviceName)
			{
				return "DELETE";
			}
			throw new InvalidOperationException(string.Concat(new string[]
			{
				"Unknown the name ",
				serviceName,
				" of service."
			}));
		}

		/// <summary>
		/// Adds one blank line between sections and nothing at the very start; example: an empty
		/// builder stays empty, text "X" becomes "X", newline, newline.
		/// </summary>
		private StringBuilder AppendIndent(StringBuilder builder)
		{
			if (builder.Length == 0)
			{
				return builder;
			}
			return builder.AppendLine().AppendLine();
		}

		private readonly IIocContainer container;

		/// <summary>
		/// Stands in for a builder whose template failed, returning the same formatted error
		/// message for every table.
		/// </summary>
		private class ScriptBuilderTemplateError : IScriptBuilder
		{
			public ScriptBuilderTemplateError(string operationName)
			{
				this.operationName = operationName;
			}

			public string Build(TableModel model)
			{
				return string.Format(SqlCompleteSR.CrudTemplateError, this.operationName);
			}

			private readonly string operationName;
		}
	}
}
