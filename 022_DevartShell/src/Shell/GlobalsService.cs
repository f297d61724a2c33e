/*
 * Keeps values and persist marks in two separate case-insensitive collections, so marking a name
 * as persistent neither needs nor creates its value; Unload empties both.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell
{
  /// <summary>
  /// Named values shared across the program for its run, each with its persist mark.
  /// </summary>
  public sealed class GlobalsService : IGlobalsService
  {
    private readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> persisting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public object this[string variableName]
    {
      // A missing name and a stored null both read as null; GetVariableExists tells them apart.
      get => variables.TryGetValue(variableName, out object value) ? value : null;
      // Setting null keeps the name listed.
      set => variables[variableName] = value;
    }

    public string[] GetVariableNames() => variables.Keys.ToArray();

    public bool GetVariableExists(string variableName) => variables.ContainsKey(variableName);

    public bool GetVariablePersists(string variableName) => persisting.Contains(variableName);

    /// <summary>
    /// Adding or removing the same mark twice has no further effect.
    /// </summary>
    public void SetVariablePersists(string variableName, bool value)
    {
      if (value)
        persisting.Add(variableName);
      else
        persisting.Remove(variableName);
    }

    public void Load()
    {
    }

    public void Unload()
    {
      variables.Clear();
      persisting.Clear();
    }
  }
}
