using Devart.Shell;

namespace Devart.Shell
{
	/// <summary>
	/// Specifies data for an event, which is rised on the modifiation of Option Group by appropriate controller.
	/// </summary>
	public class OptionsChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of class <see cref="OptionsChangedEventArgs"/>.
		/// </summary>
		/// <param name="optionGroupId">Id of initial <see cref="IOptionGroup"/>.</param>
		/// <param name="optionGroup">A <see cref="IOptionGroup"/> with updated values.</param>
		public OptionsChangedEventArgs(string optionGroupId, IOptionGroup optionGroup)
		{
			// The id names the original group, while OptionGroup holds the updated values; the two
			// may be different objects.
			OptionGroupId = optionGroupId;
			OptionGroup = optionGroup;
		}

		/// <summary>
		/// Id of initial <see cref="IOptionGroup"/>.
		/// </summary>
		public string OptionGroupId { get; private set; }

		/// <summary>
		/// A <see cref="IOptionGroup"/> with updated values.
		/// </summary>
		public IOptionGroup OptionGroup { get; private set; }
	}
}
