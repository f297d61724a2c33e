/*
 * Dockable tool window that hosts a FindInvalidObjectsView filling its whole area, built for one
 * provider's IoC container. Closing the window and disposing it both call the view's CloseView.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.FindInvalidObjects.View;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.FindInvalidObjects
{
	public abstract class FindInvalidObjectsToolWindow : ToolWindowControl
	{
		private FindInvalidObjectsView view;
		private IIocContainer iocContainer;

		public FindInvalidObjectsToolWindow(Guid provider)
		{
			// The container must be resolved before InitializeComponent, since the view is
			// constructed with it.
			IocContainer = ServiceManager.GetContainer(provider);
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Repeated Dispose calls return here without doing anything.
			if (IsDisposed)
				return;
			base.Dispose(disposing);
			view.CloseView();
		}

		public IIocContainer IocContainer
		{
			get { return iocContainer; }
			private set { iocContainer = value; }
		}

		public override string ShortcutContext
		{
			get { return "FindInvalidObjects"; }
		}

		public override void OnToolWindowClosed()
		{
			base.OnToolWindowClosed();
			view.CloseView();
		}

		private void InitializeComponent()
		{
			view = new FindInvalidObjectsView(IocContainer, this);
			view.SuspendLayout();
			SuspendLayout();
			// 
			// view
			// 
			view.Dock = DockStyle.Fill;
			view.Name = "view";
			// 
			// FindInvalidObjectsToolWindow
			// 
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "FindInvalidObjectsToolWindow";
			Controls.Add(view);
			view.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
