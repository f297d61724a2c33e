/*
 * Holds a wizard run's summary, description and state as plain settable properties with no checks;
 * unset strings stay null and State keeps its enum default.
 */
namespace Devart.Shell
{
	/// <summary>
	/// Encapsulates the result of a wizard execution.
	/// </summary>
	public class WizardResult
	{
		private string summary;
		private string description;
		private WizardResultState state;

		public string Summary
		{
			get { return summary; }
			set { summary = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public WizardResultState State
		{
			get { return state; }
			set { state = value; }
		}
	}
}
