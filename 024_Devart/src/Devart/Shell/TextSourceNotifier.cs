/*
 * Text source notifier for a CustomSyntaxEdit. On each notification it reports selection changes,
 * forwards text changes to the parent TextEditor, and records whether the change came from the
 * user. It also shifts stored search-result spans so they keep pointing at the same text after
 * inserts and deletes. Results marked Partially are no longer adjusted. After Dispose,
 * notifications are ignored.
 */
using Devart.Shell.Common;
using QWhale.Common;
using QWhale.Editor;
using QWhale.Editor.TextSource;
using QWhale.Syntax;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace Devart.Shell
{
	internal class TextSourceNotifier : INotifier, IDisposable
	{
		private bool disposed;
		private CustomSyntaxEdit edit;

		IList<ISearchResult> results;
		public void SetResults(IList<ISearchResult> value)
		{
			this.results = value;
		}

		private static Point Move(Point pt, int dx, int dy, Point caret) 
		{
			bool caretInside = caret.Y == pt.Y; 
			pt.Offset(caretInside ? dx : 0 , dy);
			return pt;
		}

		private static void UpdateRange(SearchResult result, Point caret, int dx, int dy, UpdateReason reason)
		{
			// For insertions, a positive GetIntersect leaves the result untouched. A negative
			// value moves both ends, and zero moves only the end.
			if (reason == UpdateReason.Break || reason == UpdateReason.Insert || reason == UpdateReason.InsertBlock)
			{
				int intersect = result.TextSpan.GetIntersect(caret); 
				if (intersect > 0)
					return;

				if (intersect < 0)
					result.TextSpan.Start = Move(result.TextSpan.Start, dx, dy, caret);
				result.TextSpan.End = Move(result.TextSpan.End, dx, dy, caret);
				return;
			}
			
			// For removals, the removed area runs from the caret back by the deltas.
			TextSpan changeTextSpan = new TextSpan(caret, new Point(caret.X - dx, caret.Y - dy));
			int intersectEnd = changeTextSpan.GetIntersect(result.TextSpan.End);
			// A result whose end coincides with the start of the removed area is not moved. It
			// becomes Partially if the removal spans more lines than the result does.
			if (intersectEnd == 0 && changeTextSpan.Start == result.TextSpan.End)
			{
				if(result.State == SearchResultState.Found)
				{
					if(result.TextSpan.Size.Height < changeTextSpan.Size.Height)
					{
						result.State = SearchResultState.Partially;
					}
				}
				return;
			}

			if (intersectEnd < 0)
			{
				return;
			}

			int intersectStart = changeTextSpan.GetIntersect(result.TextSpan.Start);
			if(intersectStart > 0)
			{
				result.TextSpan.Start = Move(result.TextSpan.Start, dx, dy, caret); 
				result.TextSpan.End = Move(result.TextSpan.End, dx, dy, caret);
				return;
			}

			Point start = result.TextSpan.Start;
			Point end = result.TextSpan.End;
			if (intersectStart < 0)
			{
				if (intersectEnd == 0)
					end = changeTextSpan.Start;
				else
					end = Move(result.TextSpan.End, dx, dy, caret);
			}
			else if (intersectStart == 0)
			{
				// When the removal touches the result's start, the result stays Found only if it
				// is at least as tall as the removal. A Found result then collapses to an empty
				// span at column 0 of its start line.
				result.State = result.TextSpan.Size.Height >= changeTextSpan.Size.Height
					? SearchResultState.Found : SearchResultState.Partially;
				if (result.State == SearchResultState.Found)
				{
					start.X = 0;
					end = start;
				}
			}

			result.TextSpan.Start = start;
			result.TextSpan.End = end;
		}

		public TextSourceNotifier(CustomSyntaxEdit syntaxEdit)
		{
			this.edit = syntaxEdit;
		}

		public void Notification(object sender, EventArgs e)
		{
			if (this.disposed || edit.ParentEditor == null)
				return;
			// Selection listeners are told whenever the source state includes PositionChanged,
			// whether or not the text changed.
			if((((ITextNotify)this.edit.Source).State & NotifyState.PositionChanged) != 0)
            {
				this.edit.OnEditSelectionChanged();
			}

			PositionChangedEventArgs args = e as PositionChangedEventArgs;
			if (args != null)
			{
                (this.edit.ParentEditor as TextEditor).OnTextChanged(this.edit.ParentEditor, args);
                // Inserts add the User flag. Deletes, block deletes and unbreaks replace the whole
                // value with Non_User, and other reasons leave it unchanged.
                if (args.Reason == UpdateReason.Insert)
                    this.edit.TextChangedReason |= TextChangedReason.User;
                else if (args.Reason == UpdateReason.Delete || args.Reason == UpdateReason.DeleteBlock || args.Reason == UpdateReason.UnBreak)
                    this.edit.TextChangedReason = TextChangedReason.Non_User;

                if (results != null && results.Count > 0)
					this.UpdateSearchResults((QWhale.Editor.TextSource.TextSource)sender, args);
			}
		}

		private void UpdateSearchResults(QWhale.Editor.TextSource.TextSource source, PositionChangedEventArgs e)
		{
			// Non-editing updates carry no text movement, so spans stay as they are.
			if (e.Reason == UpdateReason.Other || e.Reason == UpdateReason.Navigate)
				return;

			Point caret = source.Position;
			foreach (SearchResult result in this.results)
			{
				if (result.State == SearchResultState.Partially)
					continue;

				UpdateRange(result, caret, e.DeltaX, e.DeltaY, e.Reason);
			}
		}

		#region IDisposable

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Sets the disposed flag even when disposing is false, so Notification returns early from
		/// then on.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				this.edit = null;
				this.results = null;
			}

			this.disposed = true;
		}

		#endregion
	}
}
