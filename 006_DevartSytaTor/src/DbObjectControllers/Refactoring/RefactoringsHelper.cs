/*
 * Runs one of two refactoring tasks as an asynchronous operation through caller-supplied
 * delegates. The first constructor stores two objects and a new name for
 * GetRefactorItemsForObjects, whose result goes to ResultingEntries. The second stores a list of
 * entries for GetScripts, whose result goes to ResultingScript. The caller sets the matching
 * delegate before the work runs and reads the result property afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Shell.Common.AsyncOperation;

namespace Devart.SytaTor.DbObjectControllers.Refactoring
{
    internal delegate string GetScriptsForRefactorItemsHandler(IList<IDbObjectRefactorEntry> refactorItems);

    internal delegate IList<IDbObjectRefactorEntry> GetRefactorItemsForObjectsHandler(IDbObject originalDbObject, IDbObject localDbObject, string newName);

    internal class RefactorHelperBaseOperation : AsyncOperation
    {
        private IDbObject originalDbObject;
        private IDbObject localDbObject;
        private string newName;
        private IList<IDbObjectRefactorEntry> objectsToRefactor;
        private IList<IDbObjectRefactorEntry> resultingEntries;
        private string scripts;

        /// <summary>
        /// Creates a new instance of the <see cref="RefactorHelperBaseOperation"/>.
        /// </summary>
        internal RefactorHelperBaseOperation(IDbObject dbObject, IDbObject originalDbObject, string newName)
            : base((ISynchronizeInvoke)null, true)
        {
            // The first parameter is stored as the original object and the parameter named
            // originalDbObject as the local one; DoWork passes them to the delegate in that order.
            this.originalDbObject = dbObject;
            this.localDbObject = originalDbObject;
            this.newName = newName;
        }
        
        internal RefactorHelperBaseOperation(IList<IDbObjectRefactorEntry> objectsToRefactor)
            : base((ISynchronizeInvoke)null, true)
        {
            this.objectsToRefactor = objectsToRefactor;
        }

	    /// <summary>
	    /// Gets or sets the RefactorItemsForObjects.
	    /// </summary>
	    public GetRefactorItemsForObjectsHandler GetRefactorItemsForObjects { get; set; }

	    /// <summary>
		/// Gets or sets the GetScripts.
		/// </summary>
		public GetScriptsForRefactorItemsHandler GetScripts { get; set; }

	    /// <summary>
	    /// Gets the resulting refactor entries.
	    /// </summary>
	    public IList<IDbObjectRefactorEntry> ResultingEntries
	    {
	        get { return this.resultingEntries; }
	        private set { this.resultingEntries = value; }
	    }

	    /// <summary>
		/// Gets the ResultingScript.
		/// </summary>
		public string ResultingScript
		{
			get { return this.scripts; }
			private set { this.scripts = value; }
		}

	    protected override void DoWork()
	    {
	        // If both delegates are set, only the items delegate runs; with the list constructor,
	        // it then receives null objects and name. If neither is set, both results stay null.
	        if (this.GetRefactorItemsForObjects != null)
	            this.ResultingEntries = this.GetRefactorItemsForObjects.Invoke(this.originalDbObject, this.localDbObject, this.newName);
	        else
	            if (this.GetScripts != null)
	                this.ResultingScript = this.GetScripts.Invoke(this.objectsToRefactor);
	    }
    }
}
