using Devart.Shell;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.SytaTor.ExecutionListener.Listeners;

namespace Devart.SytaTor.ExecutionListener
{
	/// <summary>
	/// Starts the listener service and registers the listeners on it: the warnings before a script runs (with the
	/// categories of the connections they run on), the long-run note and the open-transaction reminder after it ran.
	/// </summary>
	[Module("D3C7A6E4-74BC-43DA-AC72-C946E0E95EF6", false, Feature = "ExecutionListener")]
	internal class ExecutionListenerModule : IModule
	{
		private ExecutionListenerService service;
		private ExecutionWarningsManager warningsManager;

		public void Attach()
		{
			service = new ExecutionListenerService();
			ServiceManager.RegisterService<IExecutionListenerService>(service);
			ServiceManager.RegisterService<SqlComplete.IConnectionCategoryService, ExecutionWarnings.ConnectionCategoryService>();
			warningsManager = new ExecutionWarningsManager();
			ServiceManager.RegisterService<IExecutionWarningsManager>(warningsManager);
			service.RegistrateListener(warningsManager);
			service.RegistrateListener(new ExecutionNotifictionsListener());
			service.RegistrateListener(new ExecutionTransactionListener());
		}

		public void Detach()
		{
			warningsManager?.Dispose();
			service?.Dispose();
		}

		public void Setup()
		{
		}

		public void InitializeCommands()
		{
		}
	}
}
