using Devart.Shell;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// The "Debugger" category of the options dialog, where the debugger's option pages stand.
	/// </summary>
	public class DebuggerOptionPageCategoryAttribute : OptionPageCategoryAttribute
	{
		public const string Category = "Debugger";

		public DebuggerOptionPageCategoryAttribute() : base(Category)
		{
			Name = "OptionsForm_Debugger";
			Resource = typeof(DebuggerSR);
			Order = 60;
		}
	}
}
