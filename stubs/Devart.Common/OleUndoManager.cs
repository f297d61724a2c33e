// Stand-in for Devart.Common (not served): the OLE undo manager contracts of Devart.Ole.UndoManager that
// the text editor's undo manager (024) implements, written from that caller. Results are HRESULT codes.
using System.Collections.Generic;

namespace Devart.Ole.UndoManager
{
  /// <summary>Which list an undo unit is taken from: the undo list or the redo list.</summary>
  public enum UndoState
  {
    IS_UNDOING,
    IS_REDOING
  }

  public interface IOleUndoUnit
  {
    int Do(IOleUndoManager undoManager);
    string Name { get; }
  }

  public interface IOleParentUndoUnit : IOleUndoUnit
  {
  }

  public interface IEnumOleUndoUnits : IEnumerable<IOleUndoUnit>
  {
  }

  public interface IOleUndoManager
  {
    int Open(IOleParentUndoUnit parentUndo);
    int Close(IOleParentUndoUnit parentUndo, bool fCommit);
    int Add(IOleUndoUnit undoUnit);
    int GetOpenParentState(out long state);
    int DiscardFrom(IOleUndoUnit undoUnit);
    int UndoTo(IOleUndoUnit undoUnit);
    int RedoTo(IOleUndoUnit undoUnit);
    int EnumUndoable(out IEnumOleUndoUnits undoUnits);
    int EnumRedoable(out IEnumOleUndoUnits redoUnits);
    int GetLastUndoDescription(out string undoDescription);
    int GetLastRedoDescription(out string redoDescription);
    int Enable(bool fEnable);
  }

  /// <summary>An undo unit whose Do runs DoActionInternal.</summary>
  public abstract class UndoUnitBase : IOleUndoUnit
  {
    public abstract string Name { get; }

    public virtual int Do(IOleUndoManager undoManager)
    {
      DoActionInternal(undoManager);
      return 0;
    }

    protected abstract void DoActionInternal(IOleUndoManager undoManager);
  }

  /// <summary>Enumerates a snapshot of undo units.</summary>
  public class UndoUnitsEnumerator : IEnumOleUndoUnits
  {
    private readonly List<IOleUndoUnit> units;

    public UndoUnitsEnumerator(List<IOleUndoUnit> units)
    {
      this.units = new List<IOleUndoUnit>(units);
    }

    public IEnumerator<IOleUndoUnit> GetEnumerator() { return units.GetEnumerator(); }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
