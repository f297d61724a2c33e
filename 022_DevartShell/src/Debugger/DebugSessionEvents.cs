/*
 * Holds the data of a debug session's break event: the break reason and a stack of program
 * positions, each pairing a frame's unit and module identity with a range.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell.Debugger
{
  public class DebugSessionBreakEventArgs : EventArgs
  {
    public DebugSessionBreakEventArgs(BreakReason breakReason, Stack<ProgramInfo> callStack)
    {
      BreakReason = breakReason;
      CallStack = callStack;
    }

    public BreakReason BreakReason { get; private set; }
    
    public Stack<ProgramInfo> CallStack { get; private set; }
  }

  public class FrameInfo
  {
    public FrameInfo(string unit, string module, string[] owner, UnitType type, NameSpace space)
    {
      UnitName = unit;
      ModuleName = module;
      ModuleOwner = owner;
      UnitType = type;
      NameSpace = space;
    }
    public string UnitName { get; private set; }
    public string ModuleName { get; private set; }
    public string[] ModuleOwner { get; private set; }
    public UnitType UnitType { get; private set; }
    public NameSpace NameSpace { get; private set; }

    /// <summary>
    /// Compares all five members with ==. For the ModuleOwner array that means reference identity,
    /// so two frames whose owner arrays hold equal contents in separate instances do not match.
    /// </summary>
    public bool Equals(FrameInfo frame)
    {
      return UnitName == frame.UnitName && ModuleName == frame.ModuleName && ModuleOwner == frame.ModuleOwner &&
        UnitType == frame.UnitType && NameSpace == frame.NameSpace;
    }
  }

  /// <summary>
  /// One entry of the break call stack: the frame identity and its range, both settable after
  /// construction.
  /// </summary>
  public class ProgramInfo
  {
    public FrameInfo FrameInfo { get; set; }
    public System.Drawing.Rectangle Range { get; set; }
  }
}
