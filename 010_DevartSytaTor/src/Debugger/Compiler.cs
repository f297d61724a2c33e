using System;
using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// How DbObjectCompiler compiles: in debug mode, showing the error dialogs, writing the output
	/// pane, going on past a failing object.
	/// </summary>
	[Flags]
	public enum CompilerSettings
	{
		None = 0,
		isDebug = 1,
		showMessages = 2,
		writeOutput = 4,
		forceCompile = 8,
		Default = isDebug | showMessages | writeOutput
	}

	public static class CompilerSettingsExtensions
	{
		public static bool IsDebug(this CompilerSettings settings)
		{
			return (settings & CompilerSettings.isDebug) != 0;
		}

		public static bool ShowMessages(this CompilerSettings settings)
		{
			return (settings & CompilerSettings.showMessages) != 0;
		}

		public static bool WriteOutput(this CompilerSettings settings)
		{
			return (settings & CompilerSettings.writeOutput) != 0;
		}
	}

	/// <summary>What DbObjectCompiler compiles for each object of its list.</summary>
	public enum CompileType
	{
		CompileObject,
		CompileDependants,
		CompileReferences
	}

	/// <summary>The outcome DbObjectCompiler reports for one object.</summary>
	public enum CompilerMessageType
	{
		CompileSuccessful,
		CompileDebugSuccessful,
		CompileWarnings,
		CompileErrors
	}

	/// <summary>
	/// Compiles database objects, their dependants or their references (a provider's container
	/// resolves it).
	/// </summary>
	public interface IDbObjectCompiler
	{
		void Compile(IList<IDbObject> dbObjects, CompilerSettings settings);

		void CompileDependants(IList<IDbObject> dbObjects, CompilerSettings settings);

		void CompileReferences(IList<IDbObject> dbObjects, CompilerSettings settings);

		string GetCompileMessage(IDbObject dbObject, CompilerMessageType type);

		bool NeedCompile(IDbObject dbObject, bool debug);

		event EventHandler<DbObjectCompilerBeforeExecuteEventArgs> BeforeExecute;
	}

	/// <summary>Raised by a compiler before it runs the SQL that compiles an object.</summary>
	public class DbObjectCompilerBeforeExecuteEventArgs : EventArgs
	{
		public DbObjectCompilerBeforeExecuteEventArgs(IDbObject dbObject, string sql)
		{
			DbObject = dbObject;
			Sql = sql;
		}

		public IDbObject DbObject { get; private set; }

		public string Sql { get; set; }
	}

	/// <summary>A database object failed to compile; ErrorType is the severity the server gave.</summary>
	public class DbObjectCompilationExceptionBase : Exception
	{
		public DbObjectCompilationExceptionBase(IDbObject dbObject, ErrorCategory errorType, string message, Exception innerException)
			: base(message, innerException)
		{
			DbObject = dbObject;
			ErrorType = errorType;
		}

		public IDbObject DbObject { get; private set; }

		public ErrorCategory ErrorType { get; private set; }
	}

	/// <summary>Code that failed to compile outside a database object.</summary>
	public class CodeCompilationException : Exception
	{
		public CodeCompilationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

namespace Devart.SytaTor.Debugger
{
	/// <summary>Why a server's debug engine must be (re)installed before debugging.</summary>
	public enum DeployReason
	{
		None,
		NotFound,
		ShouldUpgrade,
		ShouldDowngrade
	}

	/// <summary>How a debug engine is installed.</summary>
	[System.Flags]
	public enum DeploySettings
	{
		None = 0,
		ForceReinstall = 1
	}

	/// <summary>
	/// Installs a provider's own debug engine on a server (a provider's container resolves it).
	/// </summary>
	public interface IDebugEngineProvider
	{
		DeployReason NeedDeployEngine(IDataConnectionSupport connectionSupport);

		bool DeployEngine(IDataConnectionSupport connectionSupport, DeploySettings settings);
	}
}
