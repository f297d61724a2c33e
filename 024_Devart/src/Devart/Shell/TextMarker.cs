/*
 * Holds one text marker's type, span and tooltip and reports changes to listeners through events
 * instead of acting itself. Setting TextSpan raises TextSpanChanged with the old span, a real type
 * change raises MarkerTypeChanged, and Delete only raises MarkerDeleting for whichever owner
 * subscribed.
 */
using System;

namespace Devart.Shell {
	internal class TextMarker : ITextMarker {
		public delegate void TextMarkerPositionChangedEventHandler(TextMarker textMarker, TextSpan oldTextSpan);

		private TextMarkerType markerType;
		private QWhaleMarkerType qwhaleMarkerType;
		private TextSpan textSpan;
		private string toolTip;

		public TextMarker(TextMarkerType markerType, TextSpan textSpan) {
			this.markerType = markerType;
			this.textSpan = textSpan;

			// The native marker kind is computed once here from the initial type: Bookmark maps to
			// Bookmark, error and debugger types to WaveLine, and every other type to LineStyle.
			this.qwhaleMarkerType = GetNativeMarkerType(markerType);
		}

		public int Priority {
			get { return TextMarkersManager.GetMarkerPriority(this.markerType); }
		}

		public TextMarkerType MarkerType {
			get { return this.markerType; }
			set {
				// The manager is asked about the marker while it still has its old type; if
				// refused, the exception is thrown before any event is raised.
				if (this.markerType != value) {
					if (TextMarkersManager.IsModifiableMarkerType(this))
						this.markerType = value;
					else
						throw new InvalidOperationException("Cannot change this marker type.");
					OnMarkerTypeChanged();
				}
			}
		}

		public TextSpan TextSpan {
			get { return this.textSpan; }
			set {
				// There is no equality check, so assigning the same span still raises
				// TextSpanChanged.
				TextSpan oldTextSpan = this.textSpan;
				this.textSpan = value;
				OnTextSpanChanged(oldTextSpan);
			}
		}

		public string ToolTip {
			get { return this.toolTip; }
			set { this.toolTip = value; }
		}

		public void Delete() {
			OnMarkerDeleting();
		}

		internal QWhaleMarkerType QWhaleMarkerType {
			get { return this.qwhaleMarkerType; }
		}

		private QWhaleMarkerType GetNativeMarkerType(TextMarkerType textMarkerType) {
			switch (textMarkerType) {
				case TextMarkerType.Bookmark:
					return QWhaleMarkerType.Bookmark;
				case TextMarkerType.Error:
				case TextMarkerType.Debugger:
				case TextMarkerType.DebuggerInstructorPoint:
				case TextMarkerType.DebuggerExecutionPoint:
					return QWhaleMarkerType.WaveLine;
				default:
					return QWhaleMarkerType.LineStyle;
			}
		}

		private void OnTextSpanChanged(TextSpan oldTextSpan) {
			if (this.TextSpanChanged != null)
				this.TextSpanChanged(this, oldTextSpan);
		}

		private void OnMarkerDeleting() {
			if (this.MarkerDeleting != null)
				this.MarkerDeleting(this, EventArgs.Empty);
		}

		private void OnMarkerTypeChanged() {
			if (this.MarkerTypeChanged != null)
				this.MarkerTypeChanged(this, EventArgs.Empty);
		}

		public event TextMarkerPositionChangedEventHandler TextSpanChanged;

		public event EventHandler MarkerTypeChanged;

		public event EventHandler MarkerDeleting;
	}
}
