using System;
using System.ComponentModel.Composition;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Exports a debugger (an IDebugger) with its id and abilities, which DebuggerService reads from
	/// the export's metadata (Id, CanBreak, CustomEngine, CompileObject, EditVariableValue).
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class DebuggerAttribute : ExportAttribute
	{
		public DebuggerAttribute(string id)
			: base(typeof(IDebugger))
		{
			Id = id;
		}

		public string Id { get; private set; }

		public bool CanBreak { get; set; }

		public bool CustomEngine { get; set; }

		public bool CompileObject { get; set; }

		public bool EditVariableValue { get; set; }
	}
}
