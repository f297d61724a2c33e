namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Marks the debugger service of a host add-in (the host runs its own debugger): the debugger's commands
	/// then leave Stop to the host.
	/// </summary>
	public interface IAddinDebuggerService
	{
	}
}
