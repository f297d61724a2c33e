using System;
using System.Windows.Forms;
using System.Drawing;

namespace Devart.Shell
{
	/// <summary>
	/// Contains information about caret position changes
	/// </summary>
	public class CaretPositionChangedEventArgs : EventArgs
	{
		private Point position;
		private bool modified;

		/// <summary>
		/// Creates information about caret position changes
		/// </summary>
		/// <param name="caretPosition">New caret position</param>
		/// <param name="textModified">Was the text modified?</param>
		public CaretPositionChangedEventArgs(Point caretPosition, bool textModified)
		{
			// Point is a value type, so the stored position is a snapshot that later caret moves
			// do not change.
			position = caretPosition;
			modified = textModified;
		}
		
		/// <summary>
		/// New caret position
		/// </summary>
		public Point CaretPosition
		{
			get { return position; }
		}

		/// <summary>
		/// Was the text modified?
		/// </summary>
		public bool TextModified
		{
			get { return modified; }
		}
	}

	/// <summary>
	/// Contains information about selection changes in a text editor
	/// </summary>
	public class TextSelectionChangedEventArgs : EventArgs
	{
		private Point start;
		private Point end;

		/// <summary>
		/// Creates information about selection changes in a text editor
		/// </summary>
		/// <param name="start">New start point</param>
		/// <param name="end">New end position</param>
		public TextSelectionChangedEventArgs(Point start, Point end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// New selection start point
		/// </summary>
		public Point Start => start;

		/// <summary>
		/// New selection end position
		/// </summary>
		public Point End => end;
	}

	/// <summary>
	/// Contains information about changes to text in editor
	/// </summary>
	public class TextChangedEventArgs : EventArgs
	{
		private TextSpan newSpan;
		private TextSpan oldSpan;
		private TextChangedReason reason;

		/// <summary>
		/// Creates information about modifed text
		/// </summary>
		/// <param name="oldSpan">Old changed text location</param>
		/// <param name="newSpan">New changed text location</param>
		public TextChangedEventArgs(TextSpan oldSpan, TextSpan newSpan)
		{
			// This overload leaves Reason at the default value of TextChangedReason.
			this.oldSpan = oldSpan;
			this.newSpan = newSpan;
		}

		/// <summary>
		/// Creates information about modifed text
		/// </summary>
		/// <param name="startLine">Start line</param>
		/// <param name="startIndex">Start index</param>
		/// <param name="oldEndLine">Old end line</param>
		/// <param name="oldEndIndex">Old end index</param>
		/// <param name="newEndLine">New end line</param>
		/// <param name="newEndIndex">New end index</param>
		/// <param name="reason">Operation, which produces the change</param>
		public TextChangedEventArgs(int startLine, int startIndex,
			int oldEndLine, int oldEndIndex, int newEndLine, int newEndIndex,
			TextChangedReason reason)
		{
			// TextSpan takes (left, top, right, bottom), so the index is passed as X and the line
			// as Y. Both spans share the same start; only their ends differ. For example, start
			// (line 2, index 4), old end (2, 9) and new end (3, 1) give OldSpan (4,2)-(9,2) and
			// NewSpan (4,2)-(1,3).
			this.oldSpan = new TextSpan(startIndex, startLine, oldEndIndex, oldEndLine);
			this.newSpan = new TextSpan(startIndex, startLine, newEndIndex, newEndLine);
			this.reason = reason;
		}

		/// <summary>
		/// New location
		/// </summary>
		public TextSpan NewSpan
		{
			get { return newSpan; }
		}

		/// <summary>
		/// Old location
		/// </summary>
		public TextSpan OldSpan
		{
			get { return oldSpan; }
		}

		/// <summary>
		/// Operation, which produces the change
		/// </summary>
		public TextChangedReason Reason
		{
			get { return reason; }
		}
	}

	/// <summary>
	/// Provides information about painting events in a text editor.
	/// </summary>
	public class TextPaintEventArgs : PaintEventArgs
	{
		/// <summary>
		/// Creates an instance of <see cref="TextPaintEventArgs"/>.
		/// </summary>
		/// <param name="editor">Current editor control</param>
		/// <param name="source">Object, which has raised the event.</param>
		/// <param name="graphics">Graphics surface, on which to paint.</param>
		/// <param name="clipRectangle">Clipping rectangle.</param>
		public TextPaintEventArgs(ITextEditor editor, object source, Graphics graphics, Rectangle clipRectangle)
			: base(graphics, clipRectangle)
		{
			// These are set alongside the base graphics and clip area so painters can reach the
			// editor and the raising object.
			this.TextEditor = editor;
			this.Source = source;
		}

		/// <summary>
		/// Returns current editor control.
		/// </summary>
		public ITextEditor TextEditor { get; private set; }

		/// <summary>
		/// Returns object, which has raised the event.
		/// </summary>
		public object Source { get; private set; }
	}

	/// <summary>
	/// Provides information about text marker events.
	/// </summary>
	public class TextMarkerEventArgs : EventArgs
	{
		private ITextMarker textMarker;
		/// <summary>
		/// Cancel starts as false; a handler sets it to stop the marker operation.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Provides information about text marker events.
		/// </summary>
		/// <param name="textMarker">Event source.</param>
		public TextMarkerEventArgs(ITextMarker textMarker)
		{
			this.textMarker = textMarker;
		}

		/// <summary>
		/// Returns the source on the event.
		/// </summary>
		public ITextMarker TextMarker
		{
			get { return textMarker; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be canceled by an event handler.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}
}
