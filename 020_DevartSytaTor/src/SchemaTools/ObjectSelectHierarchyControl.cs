/*
 * Lays out a filling panel holding a read-only checkbox hierarchy tree, and wires the tree's
 * check, expand, lock, unlock and error events to handlers.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using Devart.Shell;
using Devart.Shell.Controls;

#endregion

namespace Devart.SytaTor.SchemaTools
{
	public partial class ObjectSelectHierarchyControl : ScalableControl
	{
		private void InitializeComponent()
		{
			this.components = new Container();
			this.toolTip1 = new ToolTip();
			this.treeObjects = new HierarchyControl();
			this.panel = new Panel();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnSelect
			// 
			this.panel.Controls.Add(this.treeObjects);
			this.panel.Dock = DockStyle.Fill;
			this.panel.Location = new Point(0, 32);
			this.panel.Name = "pnSelect";
			this.panel.Size = new Size(488, 344);
			// 
			// treeObjects
			//
			this.treeObjects.AllowPopupMenu = false;
			this.treeObjects.NodeCheckMode = NodeCheckMode.Checkboxes;
			this.treeObjects.Dock = DockStyle.Fill;
			this.treeObjects.LabelEdit = false;
			this.treeObjects.Location = new Point(0, 0);
			this.treeObjects.MultipleSelect = false;
			this.treeObjects.Name = "hcObjects";
			this.treeObjects.Size = new Size(222, 251);
			this.treeObjects.ReadOnly = true;
			this.treeObjects.TabIndex = 0;
			this.treeObjects.NodeStateChanged += new EventHandler<NodeStateChangeEventArgs>(treeObjects_NodeStateChanged);
			this.treeObjects.AfterExpand += new NodeEventHandler(treeObjects_AfterExpand);
			this.treeObjects.Lock += new EventHandler(treeObjects_Lock);
			this.treeObjects.Unlock += new EventHandler<UnlockEventArgs>(treeObjects_Unlock);
			this.treeObjects.HierarchyError += new EventHandler<HierarchyAsyncErrorEventArgs>(treeObjects_HierarchyError);
			// 
			// ObjectSelectHierarchyControl
			// 
			this.Controls.Add(this.panel);
			this.Name = "ObjectSelectHierarchyControl";
			this.Size = new Size(488, 344);
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
