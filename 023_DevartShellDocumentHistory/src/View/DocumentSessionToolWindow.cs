/*
 * A WinForms tool window that hosts the WPF SessionsControl in an ElementHost filling the window.
 * It gives the control a new SessionServiceViewModel as its data context.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Devart.Shell.Controls;
using Devart.Shell.Common;
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.View
{
	[ToolWindow(Id = "4307087B-0DE9-4AC0-8497-06A6A6D34BBE", Resource = typeof(ShellSR), Name= "DocumentSession", Style= ToolWindowStyle.FloatingMdiChild, Feature= "DocumentHistory", ImageId= 254)]
	public class DocumentSessionToolWindow : ToolWindowControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Integration.ElementHost ehMainHost;
		private SessionsControl documentSessionControl1;

		public DocumentSessionToolWindow()
		{
			InitializeComponent();

			// This has to follow InitializeComponent, because the control is created there.
			documentSessionControl1.DataContext = new SessionServiceViewModel();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ehMainHost = new System.Windows.Forms.Integration.ElementHost();
			this.documentSessionControl1 = new Devart.Shell.DocumentHistory.View.SessionsControl();
			this.SuspendLayout();
			// 
			// ehMainHost
			// 
			this.ehMainHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ehMainHost.Location = new System.Drawing.Point(0, 0);
			this.ehMainHost.Name = "ehMainHost";
			this.ehMainHost.Size = new System.Drawing.Size(285, 339);
			this.ehMainHost.TabIndex = 0;
			this.ehMainHost.Child = this.documentSessionControl1;
			// 
			// DocumentSessionToolWindow
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ehMainHost);
			this.Name = "DocumentSessionToolWindow";
			this.Size = new System.Drawing.Size(285, 339);
			this.ResumeLayout(false);
		}
	}
}
