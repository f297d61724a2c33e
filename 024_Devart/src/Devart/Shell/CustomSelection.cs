/*
 * Makes a column (block) selection act as a caret on several lines at once, so typing, single-line
 * paste, Backspace and Delete are applied at the same column on every selected line.
 * StartSelection records the block's line count, first line, caret line and undo-list length in
 * fields, and each block edit sits between StartSelection and EndSelection inside a source update.
 * EndSelection then shifts the block column by the edit's width. A caret position change, or undo
 * back to the recorded point, clears that state. Large clipboard or selection text is first
 * checked against available memory.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime;
using QWhale.Editor;
using QWhale.Editor.TextSource;
namespace Devart.Shell
{
	public class CustomSelection : Selection
	{
		private ISyntaxEdit FOwner;
		/// <summary>
		/// Lines in the active block edit; zero means no block edit is running and the base
		/// behaviour applies.
		/// </summary>
		private int FSelectedCount;
		/// <summary>
		/// Undo-list length captured when the block edit started, compared against in the undo
		/// handler.
		/// </summary>
		private int FInsertCount;
		/// <summary>
		/// Caret line that EndSelection moves back to after each block edit.
		/// </summary>
		private int FLine;
		/// <summary>
		/// First line of the block, used to rebuild the rectangle if it becomes empty.
		/// </summary>
		private int FBegLineIndex;

		public CustomSelection()
		{
		}

		public CustomSelection(ISyntaxEdit owner) : base(owner)
		{
			FOwner = owner;

			// Any caret position change or an undo back to the start of the block edit ends it.
			owner.SourceStateChanged += Owner_SourceStateChanged;
            owner.Source.UndoEvent += CustomSelection_UndoEvent;
		}

		public override bool CanPaste()
		{
			try
			{
				return base.CanPaste();
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
			}
			catch (System.Threading.ThreadStateException e)
			{
				Devart.Shell.Common.Tracer.WriteException(e);
			}
			return false;
		}

		public override string SelectedText
		{
			get
			{
				// Sums the lengths of the selected lines so the memory check runs before the base
				// class builds the string.
				var size = 0;

				for (var i = 0; i < SelectedCount(); i++)
				{
					size += SelectedString(i).Length;
				}

				ValidateMemory(size);
				return base.SelectedText;
			}
			set
			{
				ValidateMemory(value.Length);
				base.SelectedText = value;
			}
		}

		internal static void ValidateMemory(int size)
		{
			// Characters are turned into megabytes by integer division; 3,000,000 characters gives
			// 2, so 12 MB are requested, and anything under 1 MB requests 1 MB.
			size /= (1024 * 1024);

			try
			{
				// The fail point is disposed at once and serves only as a check; an
				// InsufficientMemoryException becomes a MessageException.
				using (new MemoryFailPoint(size <= 0 ? 1 : size * 6))
				{
					// OK
				}
			}
			catch (InsufficientMemoryException)
			{
				throw new MessageException(
					string.Format(CultureInfo.InvariantCulture, ErrorsRes.InsufficientMemory));
			}
		}
		
		public override void Clear()
		{
			// During a block edit, Clear only collapses the width to zero, which keeps the
			// multi-line caret.
			if (FSelectedCount > 0)
			{
				SelectionRect = new Rectangle(SelectionRect.X, SelectionRect.Y, 0, SelectionRect.Height);
			}
			else
			{
				base.Clear();
			}
		}

		public override void Paste()
		{
			try
			{
				string text = null;

				// Unicode text is preferred, with plain text as the fallback.
				if (System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.UnicodeText))
				{
					text = (string)System.Windows.Forms.Clipboard.GetData(System.Windows.Forms.DataFormats.UnicodeText);
				}
				else if (System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.Text))
				{
					text = (string)System.Windows.Forms.Clipboard.GetData(System.Windows.Forms.DataFormats.Text);
				}

				if (text != null)
				{
					ValidateMemory(text.Length);
				}

				// Text is repeated on each block line only when it holds neither newline
				// character; any other text falls through to the normal paste.
				if (!FOwner.ReadOnly && (FSelectedCount > 0 || StartSelection()) && text != null && text.IndexOfAny(Environment.NewLine.ToCharArray()) < 0)
				{
					InsertString(text);
					return;
				}

				// The block is dropped before the fallback so the base paste acts on an ordinary
				// selection.
				if (SelectionType == SelectionType.Block)
				{
					SelectionType = SelectionType.None;
					FSelectedCount = 0;
				}

				base.Paste();
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
			}
			catch (System.Threading.ThreadStateException e)
			{
				Devart.Shell.Common.Tracer.WriteException(e);
			}
		}

		public override void DeleteLeft()
		{
			// A delta of -1 moves the block column one place left after each line is backspaced.
			if (!FOwner.ReadOnly && ApplyBlockOperation(FOwner.Source.DeleteLeft, -1))
			{
				return;
			}

			base.DeleteLeft();
		}

		public override void DeleteRight()
		{
			if (!FOwner.ReadOnly && ApplyBlockOperation(FOwner.Source.DeleteRight))
			{
				return;
			}

			base.DeleteRight();
		}

		public override void InsertString(string s)
		{
			// Selected columns are deleted first only when the block has width; a zero-width block
			// inserts at its column.
			if (StartSelection(SelectionType == SelectionType.Block && SelectionRect.Width > 0, UpdateReason.EditInsertString))
			{
				try
				{
					var lines = FOwner.Source.Lines;

					for (var i = SelectionRect.Y; i < FSelectedCount + SelectionRect.Y; i++)
					{
						FOwner.Source.MoveTo(SelectionRect.X, i);

						// Short lines are padded with spaces up to the column; with column 8 and a
						// line of length 5, three spaces go in front of s.
						if (lines[i].Length < SelectionRect.X)
						{
							FOwner.Source.Insert(new string(' ', SelectionRect.X - lines[i].Length) + s);
						}
						else
						{
							FOwner.Source.Insert(s);
						}
					}
				}
				finally
				{
					// Moves the block right by s.Length so the next keystroke lands after the
					// inserted text.
					EndSelection(s.Length);
				}

				return;
			}

			base.InsertString(s);
		}

		public override int SelectedCount()
		{
			// If the rectangle was emptied during a block edit, a zero-width block is rebuilt at
			// the caret column over FSelectedCount lines from FBegLineIndex.
			if (SelectionRect.IsEmpty && FSelectedCount > 0)
			{
				SelectionType = SelectionType.Block;
				SelectionRect = new Rectangle(FOwner.Source.Position.X, FBegLineIndex, 0, FSelectedCount);
			}

			return FSelectedCount > 0 ? FSelectedCount : base.SelectedCount();
		}

		public override void NewLine()
		{
			// Ending block mode makes Enter insert one newline instead of acting on the block.
			if (SelectedCount() > 0 && SelectionType == SelectionType.Block)
			{
				SelectionType = SelectionType.None;
			}

			base.NewLine();
		}

		public override bool GetSelectionForLine(int index, out int left, out int right)
		{
			var retVal = GetSelectionForLine(index, out left, out right, true);
			// A whole-line span (0 to int.MaxValue) under a block selection is reported as empty,
			// and overwrite mode is switched off.
			if (left == 0 && right == int.MaxValue && FOwner.Selection.SelectionType == SelectionType.Block)
			{
				left = 0;
				right = 0;
				FOwner.Source.Overwrite = false;
			}

			return retVal;
		}

		public override void ProcessShiftTab()
		{
			if (FOwner.ProcessShiftTab(FOwner.Position))
				return;

			UnIndent();
		}

		protected override void WriteToClipboard()
		{
			try
			{
				base.WriteToClipboard();
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
			}
			catch (System.Threading.ThreadStateException e)
			{
				Devart.Shell.Common.Tracer.WriteException(e);
			}
		}

		public override void ToggleOverWrite()
		{
			if (FSelectedCount == 0)
			{
				base.ToggleOverWrite();
			}
		}

		/// <summary>
		/// Returns true only for a block selection covering at least one line.
		/// </summary>
		private bool StartSelection()
		{
			if (SelectionType == SelectionType.Block)
			{
				FSelectedCount = SelectedCount();
				FInsertCount = FOwner.Source.UndoList.Count;
				FLine = FOwner.Position.Y;
				FBegLineIndex = SelectionRect.Y;
				return FSelectedCount > 0;
			}

			return false;
		}

		private bool StartSelection(bool shouldDelete, UpdateReason updateReason)
		{
			if (!FOwner.ReadOnly && (FSelectedCount > 0 || StartSelection()))
			{
				// BeginUpdate and DisablePositionUpdate are reversed by EndSelection, which every
				// caller runs in a finally block.
				FOwner.Source.BeginUpdate(updateReason);
				FOwner.Source.DisablePositionUpdate();

				if (shouldDelete && ShouldDelete())
				{
					Delete();
				}

				return true;
			}

			return false;
		}

		private void EndSelection(int increment)
		{
			try
			{
				// no-op
			}
			finally
			{
				SelectionRect = new Rectangle(SelectionRect.X + increment, SelectionRect.Y, SelectionRect.Width, SelectionRect.Height);
				FOwner.Source.MoveTo(SelectionRect.X, FLine);
				FOwner.Source.EnablePositionUpdate();
				FOwner.Source.EndUpdate();
			}
		}

		/// <summary>
		/// Calls func once per line, and only on lines that reach the block column. Both delete
		/// directions use the same update reason.
		/// </summary>
		private bool ApplyBlockOperation(Func<int, bool> func, int delta = 0)
		{
			var rect = SelectionRect;
			if (StartSelection(rect.Width > 0, UpdateReason.EditDeleteCharRight))
			{
				try
				{
					var lines = FOwner.Source.Lines;

					rect = SelectionRect;
					for (var i = rect.Y; i < FSelectedCount + SelectionRect.Y; i++)
					{
						FOwner.Source.MoveTo(SelectionRect.X, i);

						if (lines[i].Length >= SelectionRect.X)
						{
							func(1);
						}
					}

					return true;
				}
				finally
				{
					EndSelection(delta);
				}
			}

			return false;
		}

		private void CustomSelection_UndoEvent(object sender, UndoEventArgs e)
		{
			// With 10 entries recorded, an undo that leaves 11 or fewer entries clears the block
			// state.
			if (FOwner.Source.UndoList.Count <= FInsertCount + 1)
			{
				CleanSelection();
			}
		}

		private void Owner_SourceStateChanged(object sender, NotifyEventArgs e)
		{
			if (e.State == NotifyState.PositionChanged && FSelectedCount > 0)
			{
				CleanSelection();
			}
		}

		private void CleanSelection()
		{
			try
			{
				// The field resets are grouped inside a DisplayLines update.
				FOwner.DisplayLines.BeginUpdate();
				FSelectedCount = 0;
				FLine = 0;
				FBegLineIndex = 0;
				SelectionType = SelectionType.None;
			}
			finally
			{
				FOwner.DisplayLines.EndUpdate();
			}
		}
	}
}
