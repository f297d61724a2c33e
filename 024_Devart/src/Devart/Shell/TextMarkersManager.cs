/*
 * Maps editor-neutral TextMarker objects onto native editor objects: a line number for wave lines,
 * a BookMark for bookmarks, and a line style for line-style markers. Two maps link them both ways,
 * and markers that share a native object share one list. Wave lines are keyed by line number, so
 * markers on one line share a key. Bookmark events push range changes back into markers or remove
 * them. Registered as a notifier on the text source, the manager shifts or deletes wave-line
 * markers as text is typed or removed, and re-keys them when lines move. Dispose unregisters the
 * notifier and unhooks every observer.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using QWhale.Common;
using QWhale.Editor;
using QWhale.Editor.TextSource;

#endregion

namespace Devart.Shell
{
	/// <summary>
	/// Provides a mechanism of managing text markers in shell's text editor (SyntaxEdit).
	/// </summary>
	internal class TextMarkersManager : INotifier, IDisposable
	{
		private SyntaxEdit textEditor;
		/// <summary>
		/// Native object to every marker using it. Boxed int keys compare by value, so all wave
		/// lines on one line share an entry.
		/// </summary>
		private Dictionary<object, List<TextMarker>> nativeObjects = new Dictionary<object, List<TextMarker>>();
		/// <summary>
		/// Marker to its native object. A marker appears here at most once.
		/// </summary>
		private Dictionary<TextMarker, object> textMarkers = new Dictionary<TextMarker, object>();
		private object syncObject = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="TextMarkersManager"/> class.
		/// </summary>
		public TextMarkersManager(SyntaxEdit textEditor)
		{
			this.textEditor = textEditor;
			this.textEditor.Source.AddNotifier(this);
		}

		/// <summary>
		/// Adds a new text marker to the text document.
		/// </summary>
		public void AddTextMarker(TextMarker textMarker)
		{
			// Adding a marker that is already registered throws ArgumentException.
			if (this.textMarkers.ContainsKey(textMarker))
				throw new ArgumentException("The text marker is already exists in the collection.");

			object nativeObject = this.InitUnderlyingObject(textMarker);
			this.textMarkers[textMarker] = nativeObject;

			List<TextMarker> list = null;
			lock (this.syncObject)
			{
				if (!this.nativeObjects.TryGetValue(nativeObject, out list))
					this.nativeObjects[nativeObject] = list = new List<TextMarker>();
				list.Add(textMarker);
			}

			this.AddObserver(textMarker, nativeObject);
		}

		/// <summary>
		/// Removes a text marker from the text document.
		/// </summary>
		public void RemoveTextMarker(TextMarker textMarker)
		{
			this.RemoveTextMarker(textMarker, true);
		}

		#region Static methods

		/// <summary>
		/// Priority passed to SetLineStyle for line-style markers. For example, an error scores 90
		/// and a warning 30; unlisted types score 100, and overlay-like types score 1.
		/// </summary>
		public static int GetMarkerPriority(TextMarkerType markerType)
		{
			switch (markerType)
			{
				case TextMarkerType.SquiggleMarker:
				case TextMarkerType.NonTextMarker:
				case TextMarkerType.ExecutingStatement:
				case TextMarkerType.ExceptionStatement:
				case TextMarkerType.ChangedStatement:
					return 1;
				case TextMarkerType.ErrorMarker:
					return 90;
				case TextMarkerType.Bookmark:
					return 80;
				case TextMarkerType.DesignError:
					return 70;
				case TextMarkerType.BreakpointLocation:
					return 60;
				case TextMarkerType.ProtectedBreakpointLocation:
					return 50;
				case TextMarkerType.DisabledBreakpointLocation:
				case TextMarkerType.DesignBreakpointLocation:
				case TextMarkerType.DesignDisabledBreakpointLocation:
					return 40;
				case TextMarkerType.WarningMarker:
					return 30;
				case TextMarkerType.TextMarker:
					return 20;
				default:
					return 100;
			}
		}

		public static bool IsModifiableMarkerType(TextMarker textMarker)
		{
			return textMarker.QWhaleMarkerType == QWhaleMarkerType.LineStyle;
		}

		#endregion

		#region Auxiliary

		/// <summary>
		/// With removeNative true, the native object is deleted only when this marker is the last
		/// one using it. With removeNative false, the native object is already gone and the marker
		/// is deleted instead. The list entry is dropped when its last marker leaves.
		/// </summary>
		private void RemoveTextMarker(TextMarker textMarker, bool removeNative)
		{
			object nativeObject = null;
			if (!this.textMarkers.TryGetValue(textMarker, out nativeObject))
				return;

			this.RemoveObserver(textMarker, nativeObject);

			lock (this.syncObject)
			{
				List<TextMarker> list = null;
				if (!this.nativeObjects.TryGetValue(nativeObject, out list))
					return;

				bool needToRemove = list.Count == 1;
				if (removeNative && needToRemove)
					DeleteUnderlyingObject(textMarker);

				this.textMarkers.Remove(textMarker);

				if (!removeNative)
					textMarker.Delete();

				list.Remove(textMarker);
				if (needToRemove)
					this.nativeObjects.Remove(nativeObject);
			}
		}

		private object InitUnderlyingObject(TextMarker textMarker)
		{
			object nativeObject = null;
			ITextSource textSource = this.textEditor.Source;
			TextSpan textSpan = textMarker.TextSpan;

			QWhaleMarkerType markerType = textMarker.QWhaleMarkerType;
			switch (markerType)
			{
				// A wave line has no editor object: its top line number becomes the key, and that
				// line is reported as changed.
				case QWhaleMarkerType.WaveLine:
					int lineNumber = textSpan.Top;
					nativeObject = lineNumber;

					textSource.BeginUpdate(UpdateReason.Navigate);
					try
					{
						textSource.LinesChanged(lineNumber, lineNumber);
						textSource.State |= NotifyState.BlockChanged;
					}
					finally
					{
						textSource.EndUpdate();
					}
					break;

				case QWhaleMarkerType.Bookmark:
					textSource.BeginUpdate(UpdateReason.Navigate);
					try
					{
						// Each call creates a new bookmark at the span's top-left and adds it to
						// the source.
						nativeObject = new BookMark(textSpan.Top, textSpan.Left, 0);
						textSource.BookMarks.Add((BookMark)nativeObject);
					}
					finally
					{
						textSource.EndUpdate();
					}
					break;

				case QWhaleMarkerType.LineStyle:
					// The style is looked up by the marker type's name in the editor's LineStyles,
					// and is applied over the span with the type's priority.
					int lineStyleIndex = this.textEditor.LineStyles.IndexOfName(textMarker.MarkerType.ToString());
					nativeObject = (BookMark)textSource.LineStyles.SetLineStyle(
						new QWhale.Common.Range(textSpan.Start, textSpan.End),
						TextMarkersManager.GetMarkerPriority(textMarker.MarkerType), lineStyleIndex);
					break;

				default:
					// Any other marker type throws ArgumentException before either map is touched.
					throw new ArgumentException("Unknown text marker type");
			}

			return nativeObject;
		}

		private void DeleteUnderlyingObject(TextMarker textMarker)
		{
			ITextSource textSource = this.textEditor.Source;

			QWhaleMarkerType markerType = textMarker.QWhaleMarkerType;
			switch (markerType)
			{
				case QWhaleMarkerType.Bookmark:
					textSource.BeginUpdate(UpdateReason.Navigate);
					try
					{
						textSource.BookMarks.Remove((BookMark)this.textMarkers[textMarker]);
					}
					finally
					{
						textSource.EndUpdate();
					}
					break;

				case QWhaleMarkerType.WaveLine:
					int lineNumber = textMarker.TextSpan.Top;

					textSource.BeginUpdate(UpdateReason.Navigate);
					try
					{
						textSource.LinesChanged(lineNumber, lineNumber);
						textSource.State |= NotifyState.BlockChanged;
					}
					finally
					{
						textSource.EndUpdate();
					}
					break;

				// Only removed while still present in the source. Its line range is read first so
				// the covered lines can be reported as changed afterwards.
				case QWhaleMarkerType.LineStyle:
					textSource.BeginUpdate(UpdateReason.Navigate);
					try
					{
						ILineStyle lineStyle = (ILineStyle)this.textMarkers[textMarker];
						int lineStyleIndex = textSource.LineStyles.IndexOf(lineStyle);

						if(lineStyleIndex >= 0)
						{
							int lineNumberFrom = lineStyle.Range.StartPoint.Y;
							int lineNumberTo = lineStyle.Range.EndPoint.Y;

							textSource.LineStyles.RemoveAt(lineStyleIndex);

							textSource.State |= NotifyState.BookMarkChanged;
							textSource.LinesChanged(lineNumberFrom, lineNumberTo);
						}
					}
					finally
					{
						textSource.EndUpdate();
					}
					break;
			}
		}

		private void AddObserver(TextMarker textMarker, object nativeObject)
		{
			BookMark bookMark = nativeObject as BookMark;
			if (bookMark != null)
			{
				// Bookmark moves are copied into markers, and bookmark deletion unregisters them.
				// Other native objects only get the marker-type hook.
				bookMark.RangeChanged += new BookMark.BookMarkChangedEventHandler(this.SynchronizeBookmark);
				bookMark.BookMarkDeleted += new BookMark.BookMarkChangedEventHandler(this.BookMarkDeleted);
			}

			textMarker.MarkerTypeChanged += new EventHandler(this.MarkerTypeChanged);
		}

		private void RemoveObserver(TextMarker textMarker, object nativeObject)
		{
			BookMark bookMark = nativeObject as BookMark;
			if (bookMark != null)
			{
				bookMark.RangeChanged -= new BookMark.BookMarkChangedEventHandler(this.SynchronizeBookmark);
				bookMark.BookMarkDeleted -= new BookMark.BookMarkChangedEventHandler(this.BookMarkDeleted);
			}

			textMarker.MarkerTypeChanged -= new EventHandler(this.MarkerTypeChanged);
		}

		#endregion

		#region Event Handlers

		private void SynchronizeBookmark(BookMark bookMark)
		{
			lock (this.syncObject)
			{
				// All markers that share the bookmark receive its new range.
				List<TextMarker> list = this.nativeObjects[bookMark];
				for (int i = 0; i < list.Count; i++)
					list[i].TextSpan = new TextSpan(bookMark.Range.StartPoint, bookMark.Range.EndPoint);
			}
		}

		private void BookMarkDeleted(BookMark bookMark)
		{
			lock (this.syncObject)
			{
				List<TextMarker> list = this.nativeObjects[bookMark];
				// Iterates backwards because each RemoveTextMarker call removes the current item
				// from this same list.
				for (int i = list.Count - 1; i >= 0; i--)
					this.RemoveTextMarker(list[i], false);
			}
		}

		/// <summary>
		/// If the marker's line style is still present, the marker is re-registered so the style
		/// index and priority are recomputed from the new type, all within one source update.
		/// </summary>
		private void MarkerTypeChanged(object sender, EventArgs e)
		{
			TextMarker textMarker = (TextMarker)sender;

			ITextSource textSource = this.textEditor.Source;

			textSource.BeginUpdate(UpdateReason.Navigate);
			try
			{
				if (textSource.LineStyles.IndexOf((ILineStyle)this.textMarkers[textMarker]) >= 0)
				{
					this.RemoveTextMarker(textMarker);
					this.AddTextMarker(textMarker);
					textSource.State |= NotifyState.BookMarkChanged;
					textSource.LinesChanged(textMarker.TextSpan.Start.Y, textMarker.TextSpan.End.Y);
				}
			}
			finally
			{
				textSource.EndUpdate();
			}
		}

		#endregion

		#region Calculation of Wave Lines

		private List<TextMarker> FilterWaveLines(Dictionary<object, List<TextMarker>> nativeObjects, int fromLine, bool singleLineChanges)
		{
			List<TextMarker> result = new List<TextMarker>();
			lock (this.syncObject)
			{
				foreach (KeyValuePair<object, List<TextMarker>> entry in nativeObjects)
				{
					// wave lines are represented by simple lines
					if (!(entry.Key is int?))
						continue;

					int? lineIndex = entry.Key as int?;

					// Single-line edits keep only markers on the caret line. Multi-line edits keep
					// every marker at or below it. ProtectedBreakpointLocation markers are always
					// skipped.
					if (singleLineChanges && fromLine != lineIndex.Value)
						continue;
					if (!singleLineChanges && lineIndex.Value < fromLine)
						continue;
					
					foreach (TextMarker textMarker in entry.Value)
					{
						if (textMarker.MarkerType == TextMarkerType.ProtectedBreakpointLocation)
							continue;

						if (textMarker.QWhaleMarkerType == QWhaleMarkerType.WaveLine)
							result.Add(textMarker);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Builds the changed area starting at the caret. Its height is |deltaY|. For example, a
		/// caret at (5,3) with deltaX 4 and deltaY 0 gives (5,3)-(9,3), and with deltaX 3 and
		/// deltaY -2 it gives (5,3)-(2,5).
		/// </summary>
		private TextSpan CalcChangeTextSpan(System.Drawing.Point startPos, int deltaX, int deltaY)
		{
			int endY = startPos.Y + Math.Abs(deltaY);
			int endX = startPos.X;
			if (deltaY > 0)
				endX = endX + deltaX;
			else if (deltaY == 0)
				endX = endX + Math.Abs(deltaX);
			else		// when the text is removed
				endX = endX - deltaX;

			return new TextSpan(startPos, new System.Drawing.Point(endX, endY));
		}

		private void SynchronizeWaveLines(QWhale.Editor.TextSource.TextSource source, PositionChangedEventArgs args)
		{
			// No movement means nothing to adjust.
			if (args == null || args.DeltaX == 0 && args.DeltaY == 0)
				return;

			System.Drawing.Point caret = source.Position;
			bool singleLineChanges = args.DeltaY == 0;

			List<TextMarker> lines = this.FilterWaveLines(this.nativeObjects, caret.Y, singleLineChanges);
			if (lines.Count == 0)
				return;

			TextSpan span = this.CalcChangeTextSpan(caret, args.DeltaX, args.DeltaY);

			foreach (TextMarker textMarker in lines)
			{
				TextSpan textSpan = textMarker.TextSpan;
				if (textSpan.GetIntersect(caret) <= 0)
				{
					// Among markers whose GetIntersect with the caret is not positive, a marker
					// overlapping the changed area is deleted. Any other such marker is moved by
					// the deltas.
					if (textSpan.IntersectWith(span, false))
						textMarker.Delete();
					else
					{
						textMarker.TextSpan = textSpan.Move(span.End, args.DeltaX, args.DeltaY);

						// A wave line is keyed by its top line. After lines shift, it is
						// re-registered so the key matches its new top line.
						if (!singleLineChanges)
						{
							this.RemoveTextMarker(textMarker);
							this.AddTextMarker(textMarker);
						}
					}
				}
			}
		}

		#endregion

		#region INotifier Implementation

		/// <summary>
		/// Called by the text source this manager registered with in the constructor. Only
		/// PositionChangedEventArgs carries deltas; anything else reaches SynchronizeWaveLines as
		/// null and is ignored.
		/// </summary>
		public void Notification(object sender, EventArgs e)
		{
			this.SynchronizeWaveLines((QWhale.Editor.TextSource.TextSource)sender, e as PositionChangedEventArgs);
		}

		#endregion

		#region IDisposable Implementation

		/// <summary>
		/// Clears the collection of text markers and references to the syntax edit instance.
		/// </summary>
		public void Dispose()
		{
			this.textEditor.Source.RemoveNotifier(this);

			foreach (var entry in textMarkers)
				this.RemoveObserver(entry.Key, entry.Value);

			// Both maps are cleared together under the lock used by the event handlers.
			lock (syncObject)
			{
				textMarkers.Clear();
				nativeObjects.Clear();
			}
		}

		#endregion

		#region Power for TextMarker

		/// <summary>
		/// Requires the editor to be a CustomSyntaxEdit; any other editor throws
		/// InvalidCastException on the cast.
		/// </summary>
		internal void BeginUpdate()
		{
			((CustomSyntaxEdit)this.textEditor).BeginUpdate();
		}

		internal void EndUpdate()
		{
			((CustomSyntaxEdit)this.textEditor).EndUpdate();
		}

		#endregion
	}
}
