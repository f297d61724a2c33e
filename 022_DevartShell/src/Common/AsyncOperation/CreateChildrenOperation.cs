namespace Devart.Shell.Common.AsyncOperation {
	public class CreateChildrenOperation:AsyncUIOperation {
		private readonly CreateChildrenDelegate createChildrenDel;
		private INode _workingNode;
        private bool recursive = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="CreateChildrenOperation"/> class.
		/// </summary>
		/// <param name="createChildren">The create children.</param>
		public CreateChildrenOperation(CreateChildrenDelegate createChildren) {
			this.name = "CreateChildren";
			createChildrenDel = createChildren;
		}

		/// <summary>
		/// Gets or sets the working node.
		/// </summary>
		/// <value>The working node.</value>
		public INode WorkingNode {
			get { return _workingNode; }
			set { _workingNode = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether recursive is enabled.
        /// </summary>
        /// <value><c>true</c> if recursive; otherwise, <c>false</c>.</value>
        public bool Recursive {
            get { return recursive; }
            set { recursive = value; }
        }
		/// <summary>
		/// Perform the work. This method should <b>only</b> perform the task at hand; error handling, completion delegates
		/// and signalling completion of the operation are handled in the base class.
		/// </summary>
		protected override void DoWork() {
			// Starts as Abort; the delegate may change it through the ref argument, but the value
			// is not read afterwards.
			HierarchyErrorAction action = HierarchyErrorAction.Abort;
			// WorkingNode is passed as it stands and may be null if it was never set before Start.
			createChildrenDel(WorkingNode, Recursive, true, ref action);
		}
	}
}
