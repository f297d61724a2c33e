using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// Provides information about a new data object creation.
	/// </summary>
	public class DataObjectCreatedArgs
	{
		private INode node;
		private IDataObject dataObject;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataObjectCreatedArgs"/> class.
		/// </summary>
		/// <param name="node">New data object's node.</param>
		/// <param name="dataObject">New data object.</param>
		public DataObjectCreatedArgs(INode node, IDataObject dataObject)
		{
			this.node = node;
			this.dataObject = dataObject;
		}

		/// <summary>
		/// Returns new data object's node.
		/// </summary>
		public INode Node
		{
			get { return node; }
		}

		/// <summary>
		/// Returns or sets a data object, which have been created.
		/// </summary>
		public IDataObject DataObject
		{
			get { return dataObject; }
			// DataObject is settable so that a handler can replace the created object; the node
			// stays fixed.
			set { dataObject = value; }
		}
	}
}
