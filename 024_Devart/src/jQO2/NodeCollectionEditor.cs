using System;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace jQO2
{
	/// <summary>
	/// Design-time editor for a collection of tree nodes.
	/// </summary>
	internal class NodeCollectionEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The modal editor is offered only when a component instance is being edited.
			// Otherwise the base style is used.
			if ((context != null) && (context.Instance != null))
				return UITypeEditorEditStyle.Modal;
			else
				return base.GetEditStyle(context);
		}
		/// <summary>
		/// Handles the editing of the nodes collection.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if ((context != null) && (context.Instance != null) && (provider != null))
			{
				NodeCollection existing = value as NodeCollection;
				GQsX NodeEditorControl = new GQsX(existing);
				if (NodeEditorControl.ShowDialog() == DialogResult.OK)
				{
					// Copy from editor into actual collection
					SynchronizeNodes(existing, NodeEditorControl.FQzo(), context);

					existing.TreeControl.LkuC();
					context.OnComponentChanged();
				}
			}
			// The same collection object is always returned, because the edits are applied in
			// place.
			return value;
		}
		private void SynchronizeNodes(NodeCollection current, NodeCollection updated, ITypeDescriptorContext context) 
		{
			// Create a lookup of all updated nodes
			Hashtable updatedNodes = new Hashtable();

			foreach(Node updatedNode in updated)
			{
				// A non-null link marks an edited copy of a node that already exists. Only those
				// links go into the lookup, and their edits are copied into the live node.
				if (updatedNode.GQwM() != null)
				{
					// Create a lookup entry for this newly cloned node
					updatedNodes.Add(updatedNode.GQwM(), updatedNode.GQwM());
					// Copy updated node info into cloned instance
					updatedNode.GQwM().UpdateInstance(updatedNode);
				}
			}

			int currentCount = current.Count;
			// Remove nodes that do not occur in the updated collection
			for(int i=0; i<currentCount; i++) 
			{
				Node current_curNode = current[i];
				if (updatedNodes.ContainsKey(current_curNode) == false)
				{
					// Remove from collection
					current.Remove(current_curNode);
					// Remove from design container and all children recursively
					context.Container.Remove(current_curNode);
					// The container holds every node in the tree, so each descendant is removed
					// along with its parent.
					RemoveFromContainer(current_curNode, context);
					// Removing shifts the next node into slot i. Stepping i back and shrinking the
					// count re-checks that slot and keeps the loop inside the shortened
					// collection.
					i--;
					currentCount--;
				}
			}

			int updatedCount = updated.Count;
			// Add new nodes
			for(int i=0; i<updatedCount; i++) 
			{
				Node updated_curNode = updated[i];
				// A null link marks a node created in the editor. It is inserted at its index in
				// the edited list, after the stale nodes have been removed.
				if (updated_curNode.GQwM() == null)
				{
					// Add to collection
					current.Insert(i, updated_curNode);
					// Add to design container along with all chldren recursively
					context.Container.Add(updated_curNode);
					AddToContainer(updated_curNode, context);
				}
			}

			// Adjust sub-levels that existed in current collection recursively
			foreach(Node curParentNode in updated) 
			{
				// Only nodes that already existed need recursion. New nodes arrive with their
				// children, and AddToContainer has already registered them.
				if (curParentNode.GQwM() != null)
					SynchronizeNodes(curParentNode.GQwM().Nodes, curParentNode.Nodes, context);
			}
		}
		/// <summary>
		/// Adds node and all child nodes into design container.
		/// </summary>
		private void AddToContainer(Node node, ITypeDescriptorContext context) 
		{
			foreach(Node subNode in node.Nodes) 
			{
				context.Container.Add(subNode);
				AddToContainer(subNode, context);
			}
		}
		/// <summary>
		/// Removed node and all child nodes from design container.
		/// </summary>
		private void RemoveFromContainer(Node node, ITypeDescriptorContext context) 
		{
			foreach(Node subNode in node.Nodes) 
			{
				context.Container.Remove(subNode);
				RemoveFromContainer(subNode, context);
			}
		}
	}
}
