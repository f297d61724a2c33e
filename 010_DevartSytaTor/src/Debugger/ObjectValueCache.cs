using System.Collections.Generic;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// The values a debug session read at the current break, per stack depth (the variable cache),
	/// with the depths whose reading failed; ClearCache empties both before the next step.
	/// </summary>
	internal class ObjectValueCache : VariableCache
	{
		private readonly HashSet<int> errors = new HashSet<int>();

		public void ClearCache()
		{
			Clear();
			errors.Clear();
		}

		public bool TryGetValue(int stackDepth, string name, out DebugVariable variable)
		{
			return TryGetVariable(stackDepth, name, out variable);
		}

		public bool TryGetValues(int stackDepth, out IEnumerable<DebugVariable> variables)
		{
			variables = null;
			return IsComplete(stackDepth) && TryGetVariables(stackDepth, out variables);
		}

		public void AddValue(int stackDepth, DebugVariable variable)
		{
			AddVariable(stackDepth, variable);
		}

		public void AddValues(int stackDepth, IEnumerable<DebugVariable> variables)
		{
			SetVariables(stackDepth, variables);
		}

		public void NegativeCaching(int stackDepth, string name)
		{
			AddMissingName(stackDepth, name);
		}

		public bool HasStackDepthError(int stackDepth)
		{
			return errors.Contains(stackDepth);
		}

		public void SetError(int stackDepth)
		{
			errors.Add(stackDepth);
		}

		public void RemoveErrorCache(int stackDepth, string name)
		{
			RemoveVariable(stackDepth, name);
		}
	}
}
