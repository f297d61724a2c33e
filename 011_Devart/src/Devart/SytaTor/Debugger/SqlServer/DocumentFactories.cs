using System;

namespace Devart.SytaTor.Debugger.SqlServer
{
	/// <summary>
	/// Ids of the document factories of SQL Server objects: the debugger opens a frame's object in the editor of this
	/// factory.
	/// </summary>
	internal static class DocumentFactories
	{
		public static readonly Guid SqlServerObjectDocumentIdGuid = new Guid("B8104978-1175-4D84-94FB-D7FF5660A11D");
	}
}
