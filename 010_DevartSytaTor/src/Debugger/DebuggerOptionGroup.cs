/*
 * Registers the Debugger options: both prompt-bypass flags that CodeChangesForm saves default to
 * false, and DebugTimeout defaults to 30.
 */
namespace Devart.SytaTor.Debugger
{
	using Devart.Shell;
	using Devart.Shell.Common.OptionGroup;

	[OptionGroup(Name = "Debugger", Feature = "Debugger")]
	sealed class DebuggerOptionGroup : SimpleOptionGroup
	{
		public DebuggerOptionGroup()
		{
			this.AddOption("DebugContinueWithoutSaving", false);
			this.AddOption("DebugSaveAndRestart", false);
			this.AddOption("DebugTimeout", 30);
		}
	}
}
