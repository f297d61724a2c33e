/*
 * A tree node that wraps an arbitrary object and takes its text from that object's ToString. All
 * of its properties are marked Browsable(false), so none of them show in a property grid. The icon
 * and overlay follow the IsValid state, drag data is the display text, deletion unlinks the node
 * from its parent's Nodes list, and nodes sort by the text of their objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Devart.Shell.Common
{
	public class Node : INode, IHierarchyDropSource, IComparable
	{
		public Node(object nodeObject)
		{
			this.NodeObject = nodeObject;
		}

		#region INode Members

		[Browsable(false)]
		public virtual object NodeObject
		{
			get;
			set;
		}

		[Browsable(false)]
		public virtual IList Nodes
		{
			get;
			set;
		}

		[Browsable(false)]
		public INode ParentNode
		{
			get;
			set;
		}

		/// <summary>
		/// Subclasses can override this to switch the node to its invalid icon.
		/// </summary>
		protected virtual bool IsValid => isValid;

		[Browsable(false)]
		public virtual object BrowseObject => null;

		[Browsable(false)]
		public virtual string DisplayText => this.NodeObject.ToString();

		[Browsable(false)]
		public virtual IHierarchy NestedHierarchy => null;
		#endregion

		#region IDataSourceView Members

		[Browsable(false)]
		public string Text => this.NodeObject.ToString();

		[Browsable(false)]
		public virtual string ToolTip => DisplayText;

		/// <summary>
		/// The invalid icon is used only when the node is invalid and invalidIconIndex is set; for
		/// example, with IsValid false and invalidIconIndex 3 the result is 3, and with
		/// invalidIconIndex -1 the normal iconIndex is kept.
		/// </summary>
		[Browsable(false)]
		public virtual int IconIndex => IsValid || invalidIconIndex < 0 ? iconIndex : invalidIconIndex;

		protected int iconIndex = -1;
		protected int invalidIconIndex = -1;
		private Boolean isValid = true;

		/// <summary>
		/// The overlay is hidden (-1) in the same case where the invalid icon replaces the normal
		/// one.
		/// </summary>
		[Browsable(false)]
		public virtual int OverlayIndex => IsValid || invalidIconIndex < 0 ? overlayIndex : -1;

		protected int overlayIndex = -1;

		[Browsable(false)]
		public virtual Image Image => null;

		[Browsable(false)]
		public virtual bool CanDeleteNode
		{
			get { return canDeleteNode; }
			set { canDeleteNode = value; }
		}

		#endregion

		/// <summary>
		/// Drag-and-drop carries only the node's display text, as plain text.
		/// </summary>
		public virtual IDataObject CreateDataObject() => new DataObject(DataFormats.Text, DisplayText);

		/// <summary>
		/// The parent is cast to Node, so a parent of another INode type would throw here instead
		/// of being skipped.
		/// </summary>
		public virtual void OnDelete(bool deleteNodeObject)
		{
			// Remove the node
			if (ParentNode != null && ((Node)ParentNode).Nodes != null)
				((Node)ParentNode).Nodes.Remove(this);
		}

		protected string confirmDropText = string.Empty;

		[Browsable(false)]
		public virtual bool CanEditText => false;

		[Browsable(false)]
		public virtual string EditText
		{
			get { return DisplayText; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		[Browsable(false)]
		public virtual bool HasDataObject => true;

		[Browsable(false)]
		public virtual bool HasNestedHierarchy => false;

		[Browsable(false)]
		public virtual IHierarchy ParentHierarchy
		{
			get { return parentHierarchy; }
			set { parentHierarchy = value; }
		}

		[Browsable(false)]
		public bool IsAlwaysLeaf
		{
			get { return isAlwaysLeaf; }
			set { isAlwaysLeaf = value; }
		}

		/// <summary>
		/// New nodes are leaves by default until this is cleared.
		/// </summary>
		private Boolean isAlwaysLeaf = true;
		private IHierarchy parentHierarchy;
		private bool canDeleteNode = false;


		[Browsable(false)]
		public virtual bool HasReferences => false;

		[Browsable(false)]
		public bool IsExpanded
		{
			get { return isExpanded; }
			set { isExpanded = value; }
		}
		private Boolean isExpanded = false;

		[Browsable(false)]
		public Font Font => VisualStyleConstants.FontUI;

		[Browsable(false)]
		public virtual bool AllowFilterChildren => false;

		[Browsable(false)]
		public virtual bool AllowCountChildren => false;


		#region IHierarchyNode Members

		public virtual bool ConfirmDeleteNode() => true;

		#endregion

		public virtual bool OnDoubleClick() => false;

		#region IComparable Members

		/// <summary>
		/// Objects that are not an INode, or that have a null NodeObject, compare as -1, so this
		/// node sorts before them. Otherwise the comparison is culture-sensitive and case-sensitive
		/// on the two ToString values.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is INode) || ((INode)obj).NodeObject == null)
				return -1;

			return string.Compare(NodeObject.ToString(), ((INode)obj).NodeObject.ToString());
		}

		#endregion
	}
}
