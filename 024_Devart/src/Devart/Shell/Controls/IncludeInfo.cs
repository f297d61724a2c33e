using System.Windows.Forms;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Value and information object for in/exclusion processing.
	/// The value of the object is represented using three possible values:
	/// - true - included
	/// - false - excluded
	/// - null - cannot be included/excluded.
	/// </summary>
	public class IncludeInfo : ICheckable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="included">include flag (true/false/null)</param>
		public IncludeInfo(bool? included)
		{
			included_field = included;
		}

		/// <summary>
		/// Include flag.
		/// </summary>
		public bool? Included
		{
			get { return included_field; }
			set { included_field = value; }
		}

		/// <summary>
		/// Represents <see cref="Included"/> as <see cref="System.Windows.Forms.CheckState"/>.
		/// </summary>
		public CheckState CheckState
		{
			get
			{
				// Both false and null map to Unchecked; this state never reports Indeterminate.
				return Included == true ? CheckState.Checked : CheckState.Unchecked;
			}
			set
			{
				// A null (disabled) value stays null; any state other than Checked stores false.
				if (Enabled)
				{
					this.Included = value == CheckState.Checked;
				}
			}
		}
		/// <summary>
		/// Checks object's validity.
		/// </summary>
		public bool Enabled
		{
			// Only a null flag means the item cannot be included or excluded.
			get { return included_field != null; }
		}

		private bool? included_field;
	}
}
