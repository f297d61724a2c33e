using Devart.Shell;

namespace Devart.SytaTor
{
	/// <summary>
	/// A document that edits a database object: its object, whether it is pinned or running, and its
	/// compile command (debug information, dependants).
	/// </summary>
	public interface IDbObjectDocument : IDocument
	{
		IDbObject DbObject { get; }

		bool IsPinned { get; }

		bool IsRunning { get; }

		void Compile(bool debug, bool compileDependants);
	}
}
