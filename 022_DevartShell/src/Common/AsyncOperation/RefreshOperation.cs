using System.Windows.Forms;

namespace Devart.Shell.Common.AsyncOperation {
	/// <summary>
	/// Represents an operation that updates the collection of child nodes of the specified node.
	/// </summary>
	public class RefreshOperation : AsyncUIOperation {

		private INode _workingNode;
		private bool _force;
		private readonly RefreshDelegate method;

		public RefreshOperation(RefreshDelegate refresh)
			: this(refresh, null) {
		}

		public RefreshOperation(RefreshDelegate refresh, string operationName) {
			// A null name falls back to "HierarchyRefresh"; Name cannot be changed while the
			// operation is running.
			name = operationName ?? "HierarchyRefresh";
			method = refresh;
		}

		public INode WorkingNode {
			get { return _workingNode; }
			set { _workingNode = value; }
		}

		public bool Force {
			get { return _force; }
			set { _force = value; }
		}

		protected override void DoWork() {
			// Reads the fields on the job thread, so setting WorkingNode or Force after Start may
			// race with this call.
			method(_workingNode, _force);
		}
	}

}
