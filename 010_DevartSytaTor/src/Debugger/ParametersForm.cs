/*
 * Lets the user edit a command's parameters in a grid before it runs, or see their values after it
 * ran, inside an OK/Cancel dialog. Each grid row keeps its parameter object in its Tag, so the
 * edited cells can be written straight back. When the dialog closes with OK before the run, the
 * form has the control copy the cell values into the parameters.
 */
using System.Data;
using System.Windows.Forms;

namespace Devart.SytaTor.Debugger
{
	/// <summary>Edits the parameters of a command before it runs, or shows their values after it ran.</summary>
	public interface IParametersControl
	{
		bool AfterExecute { get; set; }

		bool EditableCollection { get; set; }

		IDbConnection Connection { get; set; }
	}

	/// <summary>
	/// The parameters of a command in a grid (name, direction, value); the values are editable before the
	/// run, read-only after it.
	/// </summary>
	public class ParametersControl : UserControl, IParametersControl
	{
		private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
		private IDataParameterCollection parameters;

		public ParametersControl()
		{
			grid.Columns.Add("Name", "Name");
			grid.Columns.Add("Direction", "Direction");
			grid.Columns.Add("Value", "Value");
			// Name and Direction columns are read-only, so only the Value column (index 2) can
			// change, and only before the run.
			grid.Columns[0].ReadOnly = grid.Columns[1].ReadOnly = true;
			Controls.Add(grid);
		}

		public bool AfterExecute { get; set; }

		public bool EditableCollection { get; set; } = true;

		public IDbConnection Connection { get; set; }

		public IDataParameterCollection Parameters
		{
			get { return parameters; }
			set
			{
				parameters = value;
				grid.Rows.Clear();
				// AfterExecute must be set before Parameters is assigned, because the read-only
				// state and the row filter are decided here.
				grid.Columns[2].ReadOnly = AfterExecute;
				if (value == null)
					return;
				foreach (IDataParameter p in value)
				{
					// After the run, pure Input parameters are skipped: for example, with one
					// Input and one Output parameter only the Output row shows.
					if (!AfterExecute || p.Direction != ParameterDirection.Input)
						grid.Rows[grid.Rows.Add(p.ParameterName, p.Direction, p.Value)].Tag = p;
				}
			}
		}

		/// <summary>Writes the edited values back into the parameters.</summary>
		public void ApplyValues()
		{
			// EndEdit commits a cell that is still being edited, so its value is written back too.
			grid.EndEdit();
			foreach (DataGridViewRow row in grid.Rows)
				((IDataParameter)row.Tag).Value = row.Cells[2].Value;
		}
	}

	/// <summary>The dialog around ParametersControl, with the choice to show the output parameters after the run.</summary>
	public class ParametersForm : Form
	{
		private readonly ParametersControl control;
		private readonly CheckBox showOutParams = new CheckBox { Text = "Show output parameters after execution", Dock = DockStyle.Bottom, AutoSize = true };

		public ParametersForm(IDataParameterCollection parameters, ParametersControl control)
		{
			this.control = control;
			Text = "Parameters";
			control.Dock = DockStyle.Fill;
			control.Parameters = parameters;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);
			Controls.Add(control);
			Controls.Add(showOutParams);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public bool ShowOutParamsVisible
		{
			get { return showOutParams.Visible; }
			set { showOutParams.Visible = value; }
		}

		public bool ShowOutParamsEnabled
		{
			get { return showOutParams.Enabled; }
			set { showOutParams.Enabled = value; }
		}

		public bool ShowOutParams
		{
			get { return showOutParams.Checked; }
			set { showOutParams.Checked = value; }
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Values are applied only when the dialog closes with OK before the run; Cancel leaves
			// the parameters unchanged.
			if (DialogResult == DialogResult.OK && !control.AfterExecute)
				control.ApplyValues();
			base.OnFormClosing(e);
		}
	}
}
