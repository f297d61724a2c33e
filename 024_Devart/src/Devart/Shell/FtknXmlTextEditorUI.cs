using System;
using System.Collections.Generic;
using QWhale.Common;
using QWhale.Editor;
using QWhale.Editor.TextSource;
using QWhale.Editor.CodeCompletion;
using QWhale.Editor.Fonts;
using Devart.Shell;
using Devart.Shell.Common;
using QWhale.Syntax;
using QWhale.Editor.Bookmark;

namespace Devart.Shell
{
	/// <summary>
	/// Represents undo unit for text editor.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class TextUndoUnit : Devart.Ole.UndoManager.UndoUnitBase
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the TextUndoUnit class with specefied undo unit name, text source.
		/// </summary>
		/// <param name="undoData">The undo data instance</param>
		/// <param name="name">The undo unit name</param>
		/// <param name="textSource">The text source</param>
		/// <param name="undoState">The undo state with which this instance is created.</param>
		public TextUndoUnit(QWhale.Editor.TextSource.UndoData undoData, string name, QWhale.Editor.TextSource.ITextSource textSource, Devart.Ole.UndoManager.UndoState undoState)
		{
			this.undoData = undoData;
			this.undoUnitName = name;
			this.textSource = textSource;
			this.undoState = undoState;
		}
		#endregion

		#region Public members
		/// <summary>
		/// Gets the name of the undo unit.
		/// </summary>
		public override string Name
		{
			get { return undoUnitName; }
		}

		/// <summary>
		/// This method is called by the undo manager when this undo unit is to be undone.
		/// </summary>
		/// <param name="undoManager">The undo manager calling this method.
		/// This provides a way for the Do method of the undo unit to add undo units that it needs to create during 
		/// its own undo.</param>
		/// <returns>The return value indicates an error code.</returns>
		public override int Do(Devart.Ole.UndoManager.IOleUndoManager undoManager)
		{
			try
			{
				DoActionInternal(undoManager);

				return 0;//NativeMethodsShell.S_OK;
			}
			catch
			{
				// Any exception is reported to the caller as a failure code instead of propagating
				// through the undo manager.
				return -2147467260;
			}
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Actual method for undo or redo this unit.
		/// </summary>
		/// <param name="undoManager">The undo manager calling this method.
		/// This provides a way for the Do method of the undo unit to add undo units that it needs to create during 
		/// its own undo.</param>
		protected override void DoActionInternal(Devart.Ole.UndoManager.IOleUndoManager undoManager)
		{
			// The unit always walks the list it was created for; undo and redo each pop one entry
			// per call and move it to the opposite list.
			IUndoList list = this.undoState == Ole.UndoManager.UndoState.IS_REDOING ? this.textSource.RedoList : this.textSource.UndoList;
			int count = list.Count;
			// One named unit covers several low-level entries, so undo or redo repeats until this
			// unit's anchor entry has left the list. Example: anchor at index 3 of a 6-entry undo
			// list takes three undos to remove indices 5, 4 and 3.
			while (count > 0)
			{
				if (this.undoState == Ole.UndoManager.UndoState.IS_REDOING)
				{
					this.textSource.Redo();
				}
				else
				{
					this.textSource.Undo();
				}
				//if nothing was undone or redone, or the undo data is no longer
				//in the list, the whole unit is done - break this loop
				if ((list.Count == count)
					|| (list.IndexOf(this.undoData) < 0))
				{
					break;
				}
				count = list.Count;
			}
		}
		#endregion
		#region Private members
		private QWhale.Editor.TextSource.UndoData undoData;
		private string undoUnitName;
		private QWhale.Editor.TextSource.ITextSource textSource;
		private Devart.Ole.UndoManager.UndoState undoState;
		#endregion
	}

	/// <summary>
	/// Manage undo/redo operations for text editor.
	/// </summary>
	public class TextUndoManager : Devart.Ole.UndoManager.IOleUndoManager
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the TextUndoManager class with specefied text source.
		/// </summary>
		/// <param name="textUndo">The text source for undo mananger</param>
		public TextUndoManager(QWhale.Editor.TextSource.IUndo textUndo)
		{
			// The undo interface passed in must also be the text source; the cast throws
			// otherwise.
			this.textSource = (QWhale.Editor.TextSource.ITextSource)textUndo;

			this.undoUnits = new List<Ole.UndoManager.IOleUndoUnit>();
			this.redoUnits = new List<Ole.UndoManager.IOleUndoUnit>();

			this.edit = this.textSource.ActiveEdit as QWhale.Editor.TextEdit;
			this.enableUndo = true;

			this.actionNames = new System.Collections.Hashtable();
			// указание типа для ключа опции позволяет разрешить коллизию между значениями перечислений
			// типа UndoOperation и UpdateReason
			actionNames[UndoOperation.BreakLine] = TextEditorSR.UndoActionBreak;
			actionNames[UndoOperation.DeleteChar] = TextEditorSR.UndoActionDelete;
			actionNames[UndoOperation.DeleteBlock] = TextEditorSR.UndoActionDeleteBlock;
			actionNames[UndoOperation.InsertChar] = TextEditorSR.UndoActionInsert;
			actionNames[UndoOperation.InsertBlock] = TextEditorSR.UndoActionInsertBlock;
			actionNames[UndoOperation.UnbreakLine] = TextEditorSR.UndoActionUnbreak;
			actionNames[UpdateReason.BreakLine] = TextEditorSR.UndoActionBreak;
			actionNames[UpdateReason.DeleteChar] = TextEditorSR.UndoActionDelete;
			actionNames[UpdateReason.DeleteBlock] = TextEditorSR.UndoActionDeleteBlock;
			actionNames[UpdateReason.InsertChar] = TextEditorSR.UndoActionInsert;
			actionNames[UpdateReason.InsertBlock] = TextEditorSR.UndoActionInsertBlock;
			actionNames[UpdateReason.UnbreakLine] = TextEditorSR.UndoActionUnbreak;
		}
		#endregion

		#region IOleUndoManager Members
		/// <summary>
		/// This method notifies the implementer of IOleUndoManager that a parent undo unit is being opened.
		/// Parent undo units are not supported.
		/// </summary>
		/// <param name="parentUndo">The parent undo unit that is being opened.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int Open(Devart.Ole.UndoManager.IOleParentUndoUnit parentUndo)
		{
			// Parent units, external units and open-parent state are not supported; all four calls
			// return the same error code and change nothing.
			return -2147467263;
		}

		/// <summary>
		/// This method notifies the implementer of IOleUndoManager that a parent undo unit is being closed.
		/// Parent undo units are not supported.
		/// </summary>
		/// <param name="parentUndo">The parent undo unit that is being closed.</param>
		/// <param name="fCommit">If true, the stack of units must be added to the parent unit.
		/// If false, the stack of units must be discarded.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int Close(Devart.Ole.UndoManager.IOleParentUndoUnit parentUndo, bool fCommit)
		{
			return -2147467263;
		}

		/// <summary>
		/// This method notifies the implementer of IOleUndoManager that an undo unit has been created.
		/// Adding external undo units is not supported.
		/// </summary>
		/// <param name="undoUnit">The undo unit that has been created.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int Add(Devart.Ole.UndoManager.IOleUndoUnit undoUnit)
		{
			return -2147467263;
		}

		/// <summary>
		/// This method gets the state of the undo manager.
		/// </summary>
		/// <param name="state">Returns information about the state of the undo manager in a 64 bit structure.
		/// always returns zero</param>
		/// <returns>The return value indicates an error code.</returns>
		public int GetOpenParentState(out long state)
		{
			state = 0;
			return -2147467263;
		}

		/// <summary>
		/// This method discards the top-most undo unit in the stack.
		/// </summary>
		/// <param name="undoUnit">The specific undo unit on which to start discarding.
		/// If undoUnit is null, the whole undo stack is discarded</param>
		/// <returns>The return value indicates an error code.</returns>
		public int DiscardFrom(Devart.Ole.UndoManager.IOleUndoUnit undoUnit)
		{
			// The unit argument is ignored: both the undo and the redo history are always cleared
			// completely.
			this.textSource.ClearUndo();
			this.textSource.ClearRedo();
			return 0;//NativeMethodsShell.S_OK;
		}

		/// <summary>
		/// This method undoes all undo units up to and including the specified undo unit.
		/// </summary>
		/// <param name="undoUnit">The unit up to which to undo.
		/// If undoUnit is null, the entire top-level stack is to be undone.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int UndoTo(Devart.Ole.UndoManager.IOleUndoUnit undoUnit)
		{
			if (!this.enableUndo)
				return -2147418113;

			// A null unit means only the single topmost grouped step, not the whole stack.
			if (undoUnit == null)
			{
				undoUnit = this.GetUndoUnit(this.textSource.UndoList, Devart.Ole.UndoManager.UndoState.IS_UNDOING);
			}

			//Undo the single text unit
			if (undoUnit != null)
			{
				return this.DoAction(undoUnit);
			}
			return -2147418113;
		}

		/// <summary>
		/// This method redoes all redo units up to and including the specified redo unit.
		/// </summary>
		/// <param name="undoUnit">The unit up to which to redo.
		/// If undoUnit is null, the entire top-level stack is to be redone.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int RedoTo(Devart.Ole.UndoManager.IOleUndoUnit undoUnit)
		{
			if (!this.enableUndo)
				return -2147418113;

			if (undoUnit == null)
			{
				undoUnit = this.GetUndoUnit(this.textSource.RedoList, Devart.Ole.UndoManager.UndoState.IS_REDOING);
			}

			//Redo the single text unit
			if (undoUnit != null)
			{
				return this.DoAction(undoUnit);
			}
			return -2147418113;
		}

		/// <summary>
		/// This method returns an enumerator that can retrieve the units that can be undone on the undo stack.
		/// </summary>
		/// <param name="undoUnits">When this method returns, it contains an IEnumUnits interface pointer to an
		/// enumerator object for the undo stack.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int EnumUndoable(out Devart.Ole.UndoManager.IEnumOleUndoUnits undoUnits)
		{
			undoUnits = null;
			if (!this.enableUndo)
				return -2147418113;

			// The cached list is rebuilt on every call so the enumerator reflects the current text
			// source history.
			this.ExtractUndoUnits(this.undoUnits, this.textSource.UndoList, Devart.Ole.UndoManager.UndoState.IS_UNDOING);

			undoUnits = new Devart.Ole.UndoManager.UndoUnitsEnumerator(this.undoUnits);
			return 0;//NativeMethodsShell.S_OK;
		}

		/// <summary>
		/// This method returns an enumerator that can retrieve the units that can be redone on the redo stack.
		/// </summary>
		/// <param name="redoUnits">When this method returns, it contains an IEnumUnits interface pointer to an
		/// enumerator object for the redo stack.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int EnumRedoable(out Devart.Ole.UndoManager.IEnumOleUndoUnits redoUnits)
		{
			redoUnits = null;
			if (!this.enableUndo)
				return -2147418113;

			this.ExtractUndoUnits(this.redoUnits, this.textSource.RedoList, Devart.Ole.UndoManager.UndoState.IS_REDOING);

			redoUnits = new Devart.Ole.UndoManager.UndoUnitsEnumerator(this.redoUnits);
			return 0;//NativeMethodsShell.S_OK;
		}

		/// <summary>
		/// This method gets a description of the top item in the unit stack of the undo manager; that is, it tells  
		/// us what the last unit added was.
		/// </summary>
		/// <param name="undoDescription">This is where the description is placed.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int GetLastUndoDescription(out string undoDescription)
		{
			undoDescription = "";

			if (!this.enableUndo)
				return -2147418113;

			// Without an undoable grouped step the description stays empty and a failure code is
			// returned.
			TextUndoUnit undoUnit = this.GetUndoUnit(this.textSource.UndoList, Devart.Ole.UndoManager.UndoState.IS_UNDOING);
			if (undoUnit != null)
			{
				undoDescription = undoUnit.Name;
				return 0;//NativeMethodsShell.S_OK;
			}
			return -2147467259;//NativeMethodsShell.E_FAIL;
		}

		/// <summary>
		/// This function gets a description of the top-most redo unit on the undo manager's
		/// redo stack.
		/// </summary>
		/// <param name="redoDescription">The description of redo operation.</param>
		/// <returns>The return value indicates an error code.</returns>
		public int GetLastRedoDescription(out string redoDescription)
		{
			redoDescription = "";

			if (!this.enableUndo)
				return -2147418113;

			TextUndoUnit undoUnit = this.GetUndoUnit(this.textSource.RedoList, Devart.Ole.UndoManager.UndoState.IS_REDOING);
			if (undoUnit != null)
			{
				redoDescription = undoUnit.Name;
				return 0;
			}
			return -2147467259;//NativeMethodsShell.E_FAIL;
		}

		/// <summary>
		/// This method enables or disables the IOleUndoManager.
		/// </summary>
		/// <param name="fEnable">true will enable, false will disable</param>
		/// <returns>The return value indicates an error code.</returns>
		public int Enable(bool fEnable)
		{
			this.enableUndo = fEnable;
			return 0;
		}
		#endregion

		#region Private members
		private int DoAction(Devart.Ole.UndoManager.IOleUndoUnit undoUnit)
		{
			// Wrapping the action in BeginUpdate/EndUpdate repaints the editor once for a whole
			// multi-entry step; the finally keeps the update count balanced if Do throws.
			if (this.edit != null)
			{
				this.edit.BeginUpdate();
			}
			try
			{
				return undoUnit.Do(this);
			}
			finally
			{
				if (this.edit != null)
				{
					this.edit.EndUpdate();
				}
			}
		}

		private bool IsEnable(IList<QWhale.Editor.TextSource.IUndoData> undoData)
		{
			// Grouping needs undo enabled in the options, a writable source and at least one
			// entry.
			return (((this.textSource.UndoOptions & QWhale.Editor.TextSource.UndoOptions.Enable) != 0) && (!this.textSource.ReadOnly) && (undoData.Count > 0));
		}

		private void ExtractUndoUnits(List<Ole.UndoManager.IOleUndoUnit> destinationUnits, IList<QWhale.Editor.TextSource.IUndoData> sourceUnits, Ole.UndoManager.UndoState state)
		{
			destinationUnits.Clear();
			if (this.IsEnable(sourceUnits))
			{
				// Walks from the newest entry down; each pass consumes one grouped step and
				// continues just below its oldest entry.
				int index = sourceUnits.Count - 1;
				QWhale.Editor.TextSource.UndoData undoData;
				QWhale.Editor.TextSource.UndoOperation operation;
				QWhale.Editor.TextSource.UpdateReason reason;
				System.Text.StringBuilder groupDataBuilder = new System.Text.StringBuilder();
				while (index >= 0)
				{
					undoData = this.GetUndoData(sourceUnits, index, groupDataBuilder, out operation, out reason);
					if (undoData == null)
						break;

					// Steps whose reason is None are barriers and are skipped without producing a
					// unit.
					if (undoData.Reason == QWhale.Editor.TextSource.UpdateReason.None)
					{
						index = sourceUnits.IndexOf(undoData) - 1;
						continue;
					}

					destinationUnits.Add(new TextUndoUnit(undoData, this.GetActionName(undoData, groupDataBuilder, operation, reason), this.textSource, state));
					// The builder collects typed text per step, so it is emptied before the next
					// step is grouped.
					groupDataBuilder.Length = 0;

					index = sourceUnits.IndexOf(undoData) - 1;
				}
			}
		}

		private TextUndoUnit GetUndoUnit(IList<QWhale.Editor.TextSource.IUndoData> undoList, Ole.UndoManager.UndoState undoState)
		{
			int index = undoList.Count - 1;
			QWhale.Editor.TextSource.UndoData undoData;
			QWhale.Editor.TextSource.UndoOperation operation;
			QWhale.Editor.TextSource.UpdateReason reason;
			System.Text.StringBuilder groupDataBuilder = new System.Text.StringBuilder();
			if (this.IsEnable(undoList))
			{
				while (index >= 0)
				{
					undoData = this.GetUndoData(undoList, index, groupDataBuilder, out operation, out reason);
					if (undoData == null)
						break;
					// The first non-barrier group from the top is the unit; barrier groups are
					// skipped by continuing below them.
					if ((undoData != null) && (undoData.Reason != QWhale.Editor.TextSource.UpdateReason.None))
					{
						return new TextUndoUnit(undoData, this.GetActionName(undoData, groupDataBuilder, operation, reason), this.textSource, undoState);
					}

					index = undoList.IndexOf(undoData) - 1;
				}
			}
			return null;
		}

		private string GetActionName(QWhale.Editor.TextSource.UndoData undoData, System.Text.StringBuilder actionData, QWhale.Editor.TextSource.UndoOperation undoOperation, QWhale.Editor.TextSource.UpdateReason undoReason)
		{
			// Compound groups carry their own name in DataText, which replaces any generated name.
			if (undoData.CompoundGroupId > 0)
			{
				return undoData.DataText;
			}

			string actionText;

			// The reason is looked up before the operation, so a user-level reason wins in the
			// name.
			if (actionNames.ContainsKey(undoReason))
				actionText = (string)actionNames[undoReason];
			else if (actionNames.ContainsKey(undoOperation))
				actionText = (string)actionNames[undoOperation];
			else
				actionText = string.Empty;

			// Typed or deleted characters are quoted after the action name, for example Insert
			// "abc".
			if (actionData.Length > 0)
				return actionText + " \"" + actionData.ToString() + "\"";
			else
				return actionText;
		}

		/// <summary>
		/// Starting at index, extends the group toward older entries and returns the oldest entry
		/// that still belongs to it; the out values take the last non-compound operation and
		/// non-barrier reason seen.
		/// </summary>
		private QWhale.Editor.TextSource.UndoData GetUndoData(IList<QWhale.Editor.TextSource.IUndoData> undoUnits, int index, System.Text.StringBuilder groupDataBuilder, out QWhale.Editor.TextSource.UndoOperation undoOperation, out QWhale.Editor.TextSource.UpdateReason undoReason)
		{
			QWhale.Editor.TextSource.UndoOptions undoOptions = this.textSource.UndoOptions;

			QWhale.Editor.TextSource.UndoData undoData;

			undoData = (QWhale.Editor.TextSource.UndoData)undoUnits[index];
			QWhale.Editor.TextSource.UpdateReason undoAction = undoData.Reason;
			bool isMultiline = undoData.Operation == QWhale.Editor.TextSource.UndoOperation.MultilineBlock;
			int compoundGroupId = undoData.CompoundGroupId;
			bool isOption = ((undoData.UndoFlag & QWhale.Editor.TextSource.UndoFlag.FakeEdit) != 0);
			int updateCount;
			bool stopGroup = false;
			int addIndex = index + 1;

			undoOperation = undoData.Operation;
			undoReason = undoData.Reason;

			//if undo unit is not a command or a text change with same undo action that ussualy is a undo command,
			//and text modification is outside command block, it is a complex undo unit - we stop on current undo unit 
			//for creating one compound undo unit.
			while (addIndex > 0)
			{
				undoData = (QWhale.Editor.TextSource.UndoData)undoUnits[addIndex - 1];
				updateCount = undoData.UpdateCount;
				// A change of reason or compound group ends the group only where the older entry
				// starts a fresh update (UpdateCount 0); inside a running update it is still
				// absorbed.
				if (undoAction != undoData.Reason || compoundGroupId != undoData.CompoundGroupId)
				{
					//if undo unit starts of other undo step, stop this undo unit
					if (updateCount == 0)
					{
						undoData = (QWhale.Editor.TextSource.UndoData)undoUnits[addIndex];
						break;
					}
				}

				//if options flag is not equal, break undo operation
				if (((undoData.UndoFlag & QWhale.Editor.TextSource.UndoFlag.FakeEdit) != 0) != isOption)
				{
					undoData = (QWhale.Editor.TextSource.UndoData)undoUnits[addIndex];
					break;
				}
				bool isOperation = (undoData.UndoFlag & QWhale.Editor.TextSource.UndoFlag.MainUndo) != 0;

				// A multiline block entry is not joined onto a group that did not start with one.
				if ((undoData.Operation == QWhale.Editor.TextSource.UndoOperation.MultilineBlock) && (!isMultiline))
				{
					undoData = (QWhale.Editor.TextSource.UndoData)undoUnits[addIndex];
					break;
				}

				//reduce index
				addIndex--;

				//if we do do insert or delete operation, then store operation type
				if ((undoData.Operation != QWhale.Editor.TextSource.UndoOperation.Compound) &&
					(undoData.Operation != QWhale.Editor.TextSource.UndoOperation.EndCompound))
				{
					undoOperation = undoData.Operation;
				}
				//if undo unit if not a undo barrier or current undo barrier is modification//
				if ((undoData.Reason != QWhale.Editor.TextSource.UpdateReason.None) &&
					(undoData.Reason != QWhale.Editor.TextSource.UpdateReason.Fake))
				{
					undoReason = undoData.Reason;
				}
				// Compound groups are named by their own text, so character data is gathered only
				// outside them.
				if (undoData.CompoundGroupId == 0)
				{
					if (undoData.Operation == QWhale.Editor.TextSource.UndoOperation.DeleteChar)
					{
						groupDataBuilder.Append((string)undoData.Data);
					}
					else if (undoData.Operation == QWhale.Editor.TextSource.UndoOperation.InsertChar)
					{
						// The list is walked newest to oldest, so inserted text is prepended to
						// keep reading order; deleted characters are appended instead.
						groupDataBuilder.Insert(0, undoData.DataText);
					}
				}
				//if undo unit is a main bundo unit and not include options and do not add new undo manager unit -> stop loop
				if (isOperation && 
					( 				
					  (((undoOptions & QWhale.Editor.TextSource.UndoOptions.CombinePredicate) == 0) && (updateCount <= 0)) ||
					  (((undoOptions & QWhale.Editor.TextSource.UndoOptions.CombineCaretOperation) != 0) && ((undoAction == QWhale.Editor.TextSource.UpdateReason.BreakLine) || (undoAction == QWhale.Editor.TextSource.UpdateReason.UnbreakLine)))
					 )
				   )
				{
					break;
				}
			}
			return undoData;
		}
		#endregion

		#region Private fields
		private bool enableUndo;
		private QWhale.Editor.TextSource.ITextSource textSource;
		private System.Collections.Hashtable actionNames;
		private TextEdit edit;
		private List<Ole.UndoManager.IOleUndoUnit> undoUnits;
		private List<Ole.UndoManager.IOleUndoUnit> redoUnits;
		#endregion
	}
}

namespace Devart.Shell.LanguageService
{
	public class CustomTextSource : QWhale.Editor.TextSource.TextSource
	{
		public QWhale.Editor.TextSource.UpdateReason UpdateReason
		{
			get { return this.reason; }
		}

		public override QWhale.Editor.TextSource.ITextStrings CreateTextStrings(QWhale.Editor.TextSource.ITextSource source)
		{
			return new CustomTextStrings(source);
		}

		//Compoung undo and overlapping complex undo are implement through undo manager because QWhale 
		//need intermediate operations are not wraped to compound undo movements

		/// <summary>
		/// Starts an undo move-action that must contain other undo acions too. Handle this operations from Undo manager
		/// </summary>
		/// <param name="name">The undo action name of operation</param>
		public void StartCompoundAction(string name)
		{
			this.BeginGroupOperation(name);
		}

		/// <summary>
		/// End an undo move-action that must contain other undo acions too. Handle this operations from Undo manager
		/// </summary>
		public void FinishCompoundAction()
		{
			this.EndGroupOperation();
		}

		public override bool NeedReparseText()
		{
			//we need a full background taging operation after opening a file - so do not parse a text here
			return false;
		}
	}
}
