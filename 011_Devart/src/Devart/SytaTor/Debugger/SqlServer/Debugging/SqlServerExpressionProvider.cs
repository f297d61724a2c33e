/*
 * Evaluates watch expressions and breakpoint conditions by running generated T-SQL on the debug
 * connection. BuildDeclarations re-creates each referenced variable of the current frame as a
 * DECLARE and SET pair; BuildSelectQuery and EvaluateCondition then append a SELECT or an IF test.
 * ExecuteWithCommand locks the connection and runs the batch with a short timeout.
 * GenerateExpression tokenizes text to find the identifiers it refers to.
 */
using Devart;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.LanguageService;
using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.Shell.LanguageService;
using System;
using System.Collections.Generic;
using System.Text;

namespace Devart.SytaTor.Debugger.SqlServer.Debugging
{
	internal class SqlServerExpressionProvider : IExpressionProvider
	{
		private IDataTypeHelper dataTypeHelper;

		public SqlServerExpressionProvider(IIocContainer container)
		{
			dataTypeHelper = container.Resolve<IDataTypeHelper>();
		}

		private StringBuilder BuildDeclarations(IWatchExpression expression, IDebuggerService debugger, IStackFrame frame)
		{
			Dictionary<string, DebugVariable> dictionary = new Dictionary<string, DebugVariable>();
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < expression.Variables.Count; i++)
			{
				string variableName = expression.Variables[i];
				if (dictionary.ContainsKey(variableName))
				{
					continue;
				}
				DebugVariable variable = debugger.GetVariable(variableName, frame);
				dictionary[variableName] = variable;
				if (variable != null)
				{
					Devart.SytaTor.Debugger.SqlServer.SqlServerDebugSymbol sqlSymbol = (Devart.SytaTor.Debugger.SqlServer.SqlServerDebugSymbol)variable.Data;
					if (stringBuilder.Length > 0)
					{
						stringBuilder.AppendLine();
					}
					string typeName = sqlSymbol.TypeName;
					// A value of length 0 or 1 leaves the type without a size, so the server's
					// default length applies.
					if (dataTypeHelper.IsInCategory(sqlSymbol.TypeName, "SizableCategory") && variable.Value.Length > 1)
					{
						typeName = typeName + "(" + ((sqlSymbol.SymbolSize > 0) ? sqlSymbol.SymbolSize : variable.Value.Length) + ")";
					}
					stringBuilder.AppendFormat("DECLARE {0} {1};", variable.Name, typeName);
					stringBuilder.AppendLine();
					string formattedValue = dataTypeHelper.FormatTypeValue(null, sqlSymbol.TypeName, variable.Value);
					stringBuilder.AppendFormat("SET {0} = {1};", variable.Name, formattedValue);
				}
			}
			return stringBuilder;
		}

		private string BuildSelectQuery(IWatchExpression expression, IDebuggerService debugger, IStackFrame frame)
		{
			StringBuilder stringBuilder = BuildDeclarations(expression, debugger, frame);
			if (stringBuilder.Length > 0)
			{
				stringBuilder.AppendLine();
			}
			stringBuilder.AppendFormat("SELECT ({0})", expression.ExpressionText);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The connection is locked for the whole action and unlocked in finally even if the action
		/// throws. A null action returns before anything is locked.
		/// </summary>
		private void ExecuteWithCommand(IDebuggerService debugger, Action<IDbCommandExtension> action)
		{
			if (action == null)
			{
				return;
			}
			DebugContext debugContext = debugger.DebugContext as DebugContext;
			if (debugContext == null)
			{
				throw new InvalidOperationException();
			}
			IDataConnectionSupport connectionSupport = debugContext.ConnectionSupport;
			IDbConnectionExtension dbConnectionExtension = connectionSupport.LockIDbConnection(null);
			try
			{
				IDbCommandExtension dbCommandExtension = connectionSupport.CreateCommand(null);
				dbCommandExtension.Connection = dbConnectionExtension;
				// A two-second timeout keeps an evaluation from blocking the debugger for long.
				dbCommandExtension.CommandTimeout = 2;
				action(dbCommandExtension);
			}
			finally
			{
				if (dbConnectionExtension != null)
				{
					connectionSupport.UnlockIDbConnection(dbConnectionExtension, true, false);
				}
			}
		}

		private IDictionary<IWatchExpression, string> Evaluate(IList<IWatchExpression> expressions, IDebuggerService debugger, IStackFrame frame)
		{
			Dictionary<IWatchExpression, string> result = new Dictionary<IWatchExpression, string>(expressions.Count);
			ExecuteWithCommand(debugger, delegate(IDbCommandExtension command)
			{
				for (int i = 0; i < expressions.Count; i++)
				{
					IWatchExpression watchExpression = expressions[i];
					// Plain variable watches are answered from the variable value, with no query.
					if (watchExpression.IsVariable())
					{
						DebugVariable variable = debugger.GetVariable(watchExpression.Variables[0], frame);
						if (variable != null)
						{
							result[watchExpression] = variable.Value;
						}
						continue;
					}
					command.CommandText = BuildSelectQuery(watchExpression, debugger, frame);
					object obj = null;
					try
					{
						obj = command.ExecuteScalar();
					}
					catch (Exception)
					{
					}
					// A failed query leaves the expression out of the result; a SQL NULL is stored
					// as a null string.
					if (obj != null)
					{
						string value = ((obj is DBNull) ? null : DebugUtils.ObjectToString(obj));
						result[watchExpression] = value;
					}
				}
			});
			return result;
		}

		private bool EvaluateCondition(IWatchExpression expression, IDebuggerService debugger, IStackFrame frame)
		{
			StringBuilder sqlBuilder = BuildDeclarations(expression, debugger, frame);
			if (sqlBuilder.Length > 0)
			{
				sqlBuilder.AppendLine();
			}
			// The condition is wrapped so that any boolean T-SQL predicate yields 1 or 0. A
			// SqlException leaves result false; other exceptions propagate.
			sqlBuilder.AppendFormat("IF ({0}) SELECT 1; ELSE SELECT 0;", expression.ExpressionText);
			bool result = false;
			ExecuteWithCommand(debugger, delegate(IDbCommandExtension command)
			{
				command.CommandText = sqlBuilder.ToString();
				try
				{
					result = Convert.ToBoolean(command.ExecuteScalar());
				}
				catch (SqlException)
				{
				}
			});
			return result;
		}

		/// <summary>
		/// Throws InvalidOperationException when no debugging is running or there is no current
		/// stack frame.
		/// </summary>
		public bool CheckCondition(IWatchExpression condition)
		{
			Guard.ArgumentNotNull(condition, "condition");
			IDebuggerService debugger = ServiceManager.Debugger;
			if (!debugger.IsDebugging())
			{
				throw new InvalidOperationException();
			}
			ICallStackManager service = ServiceManager.GetService<ICallStackManager>();
			if (service.CurrentFrame == null)
			{
				throw new InvalidOperationException();
			}
			return EvaluateCondition(condition, debugger, service.CurrentFrame);
		}

		public IDictionary<IWatchExpression, string> EvaluateExpressions(IList<IWatchExpression> expressions)
		{
			Guard.ArgumentNotNull(expressions, "expressions");
			IDebuggerService debugger = ServiceManager.Debugger;
			if (!debugger.IsDebugging())
			{
				throw new InvalidOperationException();
			}
			ICallStackManager service = ServiceManager.GetService<ICallStackManager>();
			if (service.CurrentFrame == null)
			{
				throw new InvalidOperationException();
			}
			return Evaluate(expressions, debugger, service.CurrentFrame);
		}

		public IWatchExpression GenerateExpression(string expressionText)
		{
			Guard.ArgumentNotNullOrEmpty(expressionText, "expressionText");
			// Every token before end of file is counted, and only identifier tokens are collected
			// as variable names. The expression is flagged when more than one token was seen.
			ISqlTokenSource tokens = ServiceManager.GetContainer(Constants.SqlProviderId).Resolve<ITokenSourceProvider>().GetTokens(expressionText, true);
			List<string> list = new List<string>();
			int num = 0;
			while (tokens.NextToken() && !tokens.CurrentToken.IsEof)
			{
				num++;
				if (tokens.CurrentToken.Type == CodeTokenType.Identifier)
				{
					list.Add(tokens.CurrentToken.Text);
				}
			}
			return new WatchExpression(expressionText, num > 1, list);
		}
	}
}
