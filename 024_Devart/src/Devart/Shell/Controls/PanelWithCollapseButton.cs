/*
 * Hosts a right-docked expand/collapse button inside a user control and keeps a collapsed flag
 * that the button's arrow glyph and tooltip follow. A click first raises ExpandCollapseClick with
 * a HandledEventArgs. Only when no handler marks it handled does the panel flip Collapsed. Each
 * real change then calls the OnCollapsedChanged hook for subclasses.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Drawing;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Base class for panels with auto collapse feature
	/// </summary>
	public class PanelWithCollapseButton : UserControl
	{
		private TransparentButton btnExpandCollapse;
		private bool collapsed;

		public PanelWithCollapseButton()
		{
			InitializeComponent();
			// The field starts false, so this assignment runs the full setter, which sets the down
			// arrow and the expand tooltip; any OnCollapsedChanged override therefore runs before
			// a subclass constructor body.
			Collapsed = true;
			btnExpandCollapse.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.ComboBoxDropDown;
			// Replaces the designer's fixed 24x24 size, so a subclass overriding ButtonWidth gets
			// a square button of its own width.
			btnExpandCollapse.Size = new Size(ButtonWidth, ButtonWidth);
		}

		/// <summary>
		/// Gets a value indicating width of the button
		/// </summary>
		protected virtual int ButtonWidth
		{
			get { return 24; }
		}
		/// <summary>
		/// Gets value indicating the button panel
		/// </summary>
		protected TransparentButton ExpandCollapseButton
		{
			get { return btnExpandCollapse; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether panel is collapsed
		/// </summary>
		public bool Collapsed
		{
			get { return collapsed; }
			set
			{
				// Same-value assignments stop here, so glyph, tooltip and hook are updated only on
				// a real change.
				if (collapsed == value)
					return;
				collapsed = value;
				if (collapsed)
				{
					btnExpandCollapse.Kind = ButtonPredefines.ComboBoxDropDown;
					btnExpandCollapse.ToolTip = ControlsSR.ExpandToolbarToolTip;
				}
				else
				{
					btnExpandCollapse.Kind = ButtonPredefines.ComboBoxUp;
					btnExpandCollapse.ToolTip = ControlsSR.CollapseToolbarToolTip;
				}
				OnCollapsedChanged();
			}
		}
		/// <summary>
		/// Called when expand/collapse is clicked
		/// </summary>
		public event HandledEventHandler ExpandCollapseClick;
		protected virtual void OnCollapsedChanged()
		{
		}
		/// <summary>
		/// Swithes Collapsed property
		/// </summary>
		protected void SwitchState()
		{
			Collapsed = !Collapsed;
		}

		private void btnExpandCollapse_Click(object sender, EventArgs e)
		{
			HandledEventArgs args = new HandledEventArgs();
			if (ExpandCollapseClick != null)
				ExpandCollapseClick(this, args);
			if (!args.Handled)
				SwitchState();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
            this.btnExpandCollapse = new Devart.Shell.Controls.TransparentButton();
			this.SuspendLayout();
			// 
			// btnExpandCollapse
			// 
			this.btnExpandCollapse.AllowFocus = false; ;
			this.btnExpandCollapse.ButtonType = DevExpress.XtraEditors.ViewInfo.CalcButtonType.Minus;
			this.btnExpandCollapse.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.btnExpandCollapse.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnExpandCollapse.Location = new System.Drawing.Point(123, 1);
			this.btnExpandCollapse.Name = "btnExpandCollapse";
			this.btnExpandCollapse.Pushed = false;
			this.btnExpandCollapse.Size = new System.Drawing.Size(24, 24);
			this.btnExpandCollapse.TabIndex = 0;
			this.btnExpandCollapse.TabStop = false;
			this.btnExpandCollapse.TextColor = System.Drawing.Color.Empty;
			this.btnExpandCollapse.Transparent = true;
			this.btnExpandCollapse.Click += new System.EventHandler(this.btnExpandCollapse_Click);
			// 
			// PanelWithCollapseButton
			// 
			this.Controls.Add(this.btnExpandCollapse);
			this.Name = "PanelWithCollapseButton";
			this.Padding = new Padding(1);
			this.Size = new System.Drawing.Size(148, 26);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
