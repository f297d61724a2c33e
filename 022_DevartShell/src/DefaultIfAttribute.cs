using System;

namespace Devart.Shell
{
	/// <summary>
	/// Represents a base attribute for properties, containing default values
	/// ignored while serializing.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = false), CLSCompliant(false)]
	public class DefaultIfAttribute : Attribute
	{
		/// <summary>
		/// Initializes <see cref="DefaultIfAttribute"/> with default values for ignoring.
		/// </summary>
		/// <param name="values">Full array of default values.</param>
		public DefaultIfAttribute(params object[] values)
		{
			// The array is kept by reference rather than copied, so a caller that still holds it
			// can change the ignored values later.
			this.values = values;
		}

		/// <summary>
		/// Representst all values, which will be ignored on output.
		/// </summary>
		public object[] Values
		{
			// Returns the stored array itself, so a consumer that writes to it changes what this
			// attribute reports from then on.
			get { return values; }
		}

		/// <summary>
		/// Represents all values.
		/// </summary>
		protected object[] values;
	}
}
