namespace Devart.SytaTor.UI.Interfaces
{
	/// <summary>
	/// The debug wizard (DebugWizard, 011's SqlServerDebugWizard), which the module's Debug command opens. Nothing calls a
	/// member through it.
	/// </summary>
	public interface IDebugWizard
	{
	}
}
