/*
 * Command-line shell that registers two data services, runs the base feature setup, then adds the
 * features for the edition.
 */
using Devart.Shell;

namespace App.Launcher
{
	[Module("011FC400-086D-48E2-A9C1-C015EA7FD660", true)]
	internal class CommandLineApp : CommandLineShell
	{
		public CommandLineApp(ShellInitParameters c) : base(c)
		{
		}
		protected override void InitializeFeatures(IFeaturesContainer c)
		{
			// The connections and the database providers the program keeps, before its modules load.
			ServiceManager.RegisterService<Devart.SytaTor.IDataConnectionService>(new Devart.SytaTor.DataConnectionService());
			ServiceManager.RegisterService<Devart.SytaTor.IDatabaseProviderService>(new Devart.SytaTor.DatabaseProviderService());
			// Runs after both services are registered and before the edition features. For a
			// non-Pro edition, the registrar's exception leaves this method uncaught.
			base.InitializeFeatures(c);
			App.Features.FeatureRegistrar.RegisterCommandLineFeatures(base.ProductInfo, c);
		}
	}
}
