/*
 * Compiles one procedure on a separate thread through its base operation class. DoWork describes
 * the procedure, then gets a compiler from the container for its connection's provider. It can
 * compile the procedure's references and dependants, then compiles the procedure itself and can
 * start debugging it.
 */
namespace Devart.SytaTor.Debugger
{
	using System.Collections.Generic;
	using Devart.SytaTor;
	using Devart.Shell;

	/// <summary>
	/// A class that executes a compile operation in a separate thread.
	/// </summary>
	public class CompileAsyncOperation : Devart.Shell.Common.AsyncOperation.AsyncOperation
	{
		private IDbProcedure procedure;
		private bool compileDependants;
		private bool compileReferences;
		private bool startDebug;

		/// <param name="procedure">An object to compile.</param>
		public CompileAsyncOperation(IDbProcedure procedure, bool compileDependants, bool compileReferences, bool startDebug)
			: base(null, true)
		{
			this.procedure = procedure;
			this.compileDependants = compileDependants;
			this.compileReferences = compileReferences;
			this.startDebug = startDebug;
		}

		/// <summary>
		/// DoWork implementation.
		/// </summary>
		protected override void DoWork()
		{
			procedure.Describe(false, null);

			Devart.Shell.IIocContainer container = Devart.Shell.ServiceManager.GetContainer(procedure.ConnectionSupport.Provider);
			var languageService = Devart.Shell.ServiceManager.GetService<ILanguageService>();
			var compiler = container.Resolve<IDbObjectCompiler>();

			CompilerSettings options = CompilerSettings.Default;
			// The compiler calls take a list, so the single procedure is wrapped in one;
			// references and dependants are compiled before the procedure, all with the same
			// default settings.
			var newList = new List<IDbObject>(new IDbObject[] { procedure });
			if(compileReferences || compileDependants)
			{
				if(compileReferences)
					compiler.CompileReferences(newList, options);
				if(compileDependants)
					compiler.CompileDependants(newList, options);
			}
			compiler.Compile(newList, options);

			// Debugging starts only after the compile calls return.
			if(startDebug)
				Devart.Shell.ServiceManager.Debugger.StartDebugObject(procedure);
		}
	}
}
