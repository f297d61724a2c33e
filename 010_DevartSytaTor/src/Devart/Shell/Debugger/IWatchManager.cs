using System;
using System.Runtime.InteropServices;
using Devart.Shell;

namespace Devart.Shell.Debugger
{
	/// <summary>
	/// The debugger's watch list: watches added, renamed (a new expression text), removed and cleared,
	/// with an event for each change and for each value the debugger evaluates.
	/// </summary>
	[Guid("DF487B84-AEB9-4B43-A624-BD2519126D0B")]
	public interface IWatchManager : IService
	{
		IWatch AddWatch(string expressionText);

		void RemoveWatch(IWatch watch);

		void ChangeExpression(IWatch watch, string expressionText);

		void ProcessWatches(Predicate<IWatch> callback);

		void ClearAll();

		event EventHandler<EventArgs<IWatch>> Added;

		event EventHandler<EventArgs<IWatch>> Removed;

		event EventHandler<EventArgs<IWatch>> ExpressionChanged;

		event EventHandler<WatchValueUpdatedEventArgs> ValueUpdated;

		event EventHandler Cleared;
	}
}
