using System;

namespace Devart.Shell
{
	/// <summary>
	/// Contains information about changes in configuration selection
	/// </summary>
	public class ConfigurationChangedEventArgs : EventArgs
	{
		private IProjectConfiguration configuration;
		/// <summary>
		/// Creates information about occured changes
		/// </summary>
		/// <param name="configuration">New configuration</param>
		public ConfigurationChangedEventArgs(IProjectConfiguration configuration)
		{
			// The configuration is kept as given; null is not rejected.
			this.configuration = configuration;
		}

		/// <summary>
		/// Selected configuration
		/// </summary>
		public IProjectConfiguration Configuration
		{
			get { return configuration; }
		}
	}
}
