using System.Windows.Forms;

using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// A RepositortyItemCheckEdit, which is bound to a specified object
	/// </summary>
	public class RepositoryItemICheckableEdit : RepositoryItemCheckEdit
	{
		/// <summary>
		/// Registors the name of the editor class for RepositoryItemInCheckEdit
		/// </summary>
		public static readonly EditorClassInfo EditorInfo = new EditorClassInfo(
			"ICheckableEdit",
			typeof(ICheckableEdit),
			typeof(RepositoryItemICheckableEdit),
			typeof(ICheckableViewInfo),
			new CheckEditPainter(),
			false);


		/// <summary>
		/// Redefines basis information tools to ordering the object
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfo; }
		}

		/// <summary>
		/// Reloads the processing of the switch state code to take account of subtleties
		/// of the ICheckable interface.
		/// </summary>
		/// <param name="val">The value to get the check state for.</param>
		/// <param name="allowGrayed">If true, this indicates that the resulting state is Indeterminate.  If false, the result will be either
		/// checked or unchecked.</param>
		/// <returns>The state for the checkbox</returns>
		protected override CheckState GetStateByValue(object val, bool allowGrayed)
		{
			// ICheckable values report their own state, so allowGrayed is ignored for them and
			// Indeterminate is returned only if the value itself reports it; any other value takes
			// the base mapping.
			ICheckable iChecked = val as ICheckable;
			if (iChecked == null)
			{
				return base.GetStateByValue(val, allowGrayed);
			}
			return iChecked.CheckState;
		}
	}

	/// <summary>
	/// A CheckEdit derived control wich is bound to an ICheckable derived class.
	/// </summary>
	public class ICheckableEdit : CheckEdit
	{
		/// <summary>
		/// Redefines basis information tools to ordering the object.
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return RepositoryItemICheckableEdit.EditorInfo; }
		}

		/// <summary>
		/// Overrides the toggle operation to examine the result for the ICheckable interface
		/// </summary>
		public override void Toggle()
		{
			// Any state other than Checked, including Indeterminate, toggles to Checked; the value
			// object is changed in place and then the change event is raised, since EditValue
			// itself keeps the same reference.
			if (Value == null)
			{
				base.Toggle();
				return;
			}
			if (Value.CheckState == CheckState.Checked)
			{
				Value.CheckState = CheckState.Unchecked;
			}
			else
			{
				Value.CheckState = CheckState.Checked;
			}
			OnEditValueChanged();
		}

		/// <summary>
		/// Gain access to the EditValue
		/// </summary>
		public ICheckable Value
		{
			get { return EditValue as ICheckable; }
		}
	}

	/// <summary>
	/// A CheckEditViewInfo derived class which enables you to enable / disable Check editor
	/// based on the loaded ICheckable object
	/// </summary>
	public class ICheckableViewInfo : CheckEditViewInfo
	{
		public ICheckableViewInfo(RepositoryItem item)
			: base(item)
		{
		}

		/// <summary>
		/// Gain access to the loaded value as an ICheckable derived object
		/// </summary>
		public ICheckable Value
		{
			get { return EditValue as ICheckable; }
		}

		/// <summary>
		/// Examines for the ICheckable.Enabled during the enabled phase rather than just at the State phase.
		/// </summary>
		public override bool Enabled
		{
			// A bound ICheckable that reports Enabled false disables the editor even when the grid
			// would allow editing; values that are not ICheckable follow the base rule.
			get { return base.Enabled && (Value == null || Value.Enabled); }
		}

		/// <summary>
		/// Handles synchronization of CheckInfo.State with the view's state
		/// </summary>
		protected override void OnBeginPaint()
		{
			base.OnBeginPaint();
			// Copies the combined state, including Disabled, onto the check glyph before it is
			// painted so the glyph is drawn to match.
			CheckInfo.State = State;
		}

		/// <summary>
		/// Examines the ICheckable object during the State phase for the Enabled rather than just in the Enabled phase.
		/// </summary>
		public override ObjectState State
		{
			get
			{
				// Adds Disabled to the base state whenever Enabled is false, so the disabled look
				// holds whatever state the base reports.
				return base.State | (Enabled ? ObjectState.Normal : ObjectState.Disabled);
			}
			set { base.State = value; }
		}


	}
}
