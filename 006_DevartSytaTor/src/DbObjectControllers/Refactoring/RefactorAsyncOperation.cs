/*
 * Runs one refactoring step as an asynchronous operation: either renaming a source object to a
 * target under a new name, or applying a list of refactor entries. The constructor sets the mode,
 * and the caller must set the matching handler before the work runs. DoWork calls the handler that
 * is set and stores a rename outcome as results or an entries outcome as a message.
 */
using System.Collections.Generic;
using Devart.Shell.Common.AsyncOperation;
using Devart.SytaTor;

namespace Devart.SytaTor.DbObjectControllers.Refactoring
{
	internal class RefactorAsyncOperation: AsyncOperation
	{
		private IDbObject sourceObject = null;
		private IDbObject targetObject = null;
		private string newName = null;
		private IList<IDbObjectRefactorEntry> entries = null;
		private RenameDelegate renameHandler;
		private EntriesDelegate entriesHandler;
		private IList<IDbObjectRefactorEntry> results;
		private string message;

		internal RefactorAsyncOperation( IDbObject source, IDbObject target, string name ): base( null, true )
		{
			this.sourceObject = source;
			this.targetObject = target;
			this.newName = name;
		}

		internal RefactorAsyncOperation( IList<IDbObjectRefactorEntry> refactorEntries ): base( null, true )
		{
			this.entries = refactorEntries;
		}

		public RenameDelegate GetRenameHandler()
		{
			return renameHandler;
		}

		public void SetRenameHandler( RenameDelegate handler )
		{
			renameHandler = handler;
		}

		public EntriesDelegate GetEntriesHandler()
		{
			return entriesHandler;
		}

		public void SetEntriesHandler( EntriesDelegate handler )
		{
			entriesHandler = handler;
		}

		public IList<IDbObjectRefactorEntry> GetResults()
		{
			return results;
		}

		private void SetResults( IList<IDbObjectRefactorEntry> value )
		{
			results = value;
		}

		public string GetMessage()
		{
			return this.message;
		}

		private void SetMessage( string value )
		{
			this.message = value;
		}

		protected override void DoWork()
		{
			// If both handlers are set, only the rename handler runs. If neither is set, results
			// and message stay null. After the entries constructor, a rename handler would get a
			// null source, target and name.
			if ( GetRenameHandler() != null )
				SetResults( GetRenameHandler()( sourceObject, targetObject, newName ) );
			else if ( GetEntriesHandler() != null )
				SetMessage( GetEntriesHandler()( entries ) );
		}
	}
}
