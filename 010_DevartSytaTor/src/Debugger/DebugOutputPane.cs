namespace Devart.SytaTor.Debugger
{
	using Devart.Shell;
	using Devart.SytaTor;

	/// <summary>
	/// class for working output pane of debuggger
	/// </summary>
	[OutputPane(Id = "Debug", Order = 30, Name = "OutputControlPaneDebug", Image = 914, Resource = typeof(DebuggerSR), ShowTime=true)]
	internal class DebugOutputPane: IOutputPane
	{
		/// <summary>
		/// Only the attribute matters here; the pane has no members.
		/// </summary>
		public DebugOutputPane()
		{
		}
	}
}
