using System;

namespace Devart.Shell
{
	/// <summary>
	/// Provides information about control, which should be used together with initialized OptionGroup class
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class OptionGroupControllerAttribute : Attribute
	{
		/// <summary>
		/// Provides information about control, which should be used together with initialized OptionGroup class
		/// </summary>
		/// <param name="controllerType">Type of controller.</param>
		public OptionGroupControllerAttribute(Type controllerType)
		{
			// The type is stored as given, with no check that it derives from any controller base,
			// so a wrong type only shows up when it is used.
			ControllerType = controllerType;
		}

		/// <summary>
		/// Type of controller, which should be assigned to current <see cref="IOptionGroup"/>.
		/// </summary>
		public readonly Type ControllerType;
	}
}
