/*
 * Caches debug variables per stack frame, keyed by an integer frame id. Each frame keeps its
 * variables in a case-insensitive multi-map, a set of names known to be absent, and an IsComplete
 * flag. SetVariables replaces the contents and marks the frame complete, while removing a variable
 * or clearing the frame marks it incomplete. The add methods create a frame on first use; the
 * remove and clear methods ignore unknown ids.
 */
using System;
using System.Collections.Generic;
using Devart.Shell.Debugger;
using Wintellect.PowerCollections;

namespace Devart.SytaTor.Debugger
{
	internal class VariableCache
	{
		private Dictionary<int, FrameVariables> frames = new Dictionary<int, FrameVariables>();

		public bool IsComplete(int frameId)
		{
			FrameVariables frame;
			// False for an unknown frame id.
			return frames.TryGetValue(frameId, out frame) && frame.IsComplete;
		}

		/// <summary>
		/// True with a null variable means the name was recorded as missing, as distinct from not
		/// being cached.
		/// </summary>
		public bool TryGetVariable(int frameId, string name, out DebugVariable variable)
		{
			variable = null;
			FrameVariables frame;
			return frames.TryGetValue(frameId, out frame) && frame.TryGetVariable(name, out variable);
		}

		public bool TryGetVariables(int frameId, out IEnumerable<DebugVariable> variables)
		{
			variables = null;
			FrameVariables frame;
			bool found = frames.TryGetValue(frameId, out frame);
			if (found)
			{
				variables = frame.Variables;
			}
			return found;
		}

		public void AddVariable(int frameId, DebugVariable variable)
		{
			FrameVariables frame;
			if (!frames.TryGetValue(frameId, out frame))
			{
				// The frame is created on demand, so adding never fails for a new id.
				frames[frameId] = frame = new FrameVariables();
			}
			frame.AddVariable(variable);
		}

		public void AddMissingName(int frameId, string name)
		{
			FrameVariables frame;
			if (!frames.TryGetValue(frameId, out frame))
			{
				frames[frameId] = frame = new FrameVariables();
			}
			frame.AddMissingName(name);
		}

		public void SetVariables(int frameId, IEnumerable<DebugVariable> variables)
		{
			FrameVariables frame;
			if (!frames.TryGetValue(frameId, out frame))
			{
				frames[frameId] = frame = new FrameVariables();
			}
			frame.SetVariables(variables);
		}

		public void RemoveVariable(int frameId, string name)
		{
			FrameVariables frame;
			if (frames.TryGetValue(frameId, out frame))
			{
				frame.RemoveVariable(name);
			}
		}

		public void ClearFrame(int frameId)
		{
			FrameVariables frame;
			if (frames.TryGetValue(frameId, out frame))
			{
				frame.Clear();
			}
		}

		public void Clear()
		{
			frames.Clear();
		}

		private class FrameVariables
		{
			/// <summary>
			/// Names differing only by case share one key, and duplicate values are allowed.
			/// </summary>
			private MultiDictionary<string, DebugVariable> variables = new MultiDictionary<string, DebugVariable>(true, StringComparer.OrdinalIgnoreCase);
			/// <summary>
			/// Uses the default string comparer, so unlike the variables it matches
			/// case-sensitively.
			/// </summary>
			private Set<string> missingNames = new Set<string>();

			public bool IsComplete { get; private set; }

			public IEnumerable<DebugVariable> Variables
			{
				get { return variables.Values; }
			}

			private bool FindVariable(string name, out DebugVariable variable)
			{
				variable = null;
				bool found = false;
				ICollection<DebugVariable> candidates = variables[name];
				if (candidates.Count > 0)
				{
					found = true;
					foreach (DebugVariable candidate in candidates)
					{
						if (variable == null)
						{
							variable = candidate;
						}
						if (string.Equals(name, candidate.Name, StringComparison.Ordinal))
						{
							variable = candidate;
							break;
						}
					}
				}
				return found;
			}

			public bool TryGetVariable(string name, out DebugVariable variable)
			{
				variable = null;
				return FindVariable(name, out variable) || missingNames.Contains(name);
			}

			public void AddVariable(DebugVariable variable)
			{
				variables.Add(variable.Name, variable);
			}

			public void AddMissingName(string name)
			{
				missingNames.Add(name);
			}

			public void SetVariables(IEnumerable<DebugVariable> values)
			{
				// Earlier variables and missing names are discarded before the new set is loaded.
				IsComplete = true;
				variables.Clear();
				missingNames.Clear();
				foreach (DebugVariable variable in values)
				{
					AddVariable(variable);
				}
			}

			/// <summary>
			/// Removes only the one chosen entry and marks the frame incomplete; an unknown name
			/// leaves everything, missing names included, untouched.
			/// </summary>
			public void RemoveVariable(string name)
			{
				DebugVariable variable;
				if (FindVariable(name, out variable))
				{
					variables.Remove(name, variable);
					missingNames.Remove(name);
					IsComplete = false;
				}
			}

			/// <summary>
			/// The frame stays in the cache but empty, so IsComplete reports false until
			/// SetVariables runs again.
			/// </summary>
			public void Clear()
			{
				IsComplete = false;
				variables.Clear();
				missingNames.Clear();
			}
		}
	}
}
