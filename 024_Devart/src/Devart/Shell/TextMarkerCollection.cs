/*
 * Keeps the text markers of one TextEditor and mirrors every add and removal into a
 * TextMarkersManager built over the editor's SyntaxEdit. Add creates the marker, lets
 * TextMarkerAdding subscribers cancel it, then stores it and subscribes to its events. A marker's
 * own Delete comes back through textMarker_MarkerDeleting, which removes it and raises
 * TextMarkerDeleted. The list itself is the lock for every access to it.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;
using Devart.Shell;

namespace Devart.Shell {
	internal class TextMarkerCollection : ITextMarkerCollection, IDisposable {
		public event EventHandler<TextMarkerEventArgs> TextMarkerAdded;
		public event EventHandler<TextMarkerEventArgs> TextMarkerAdding;
		public event EventHandler<TextMarkerEventArgs> TextMarkerChanged; 
		public event EventHandler<TextMarkerEventArgs> TextMarkerDeleted;

		BigList<ITextMarker> internalCollection;
		TextEditor textEditor;
		TextMarkersManager markersManager;

		public TextMarkerCollection(TextEditor textEditor) {
			this.textEditor = textEditor;
			markersManager = new TextMarkersManager(textEditor.SyntaxEdit);

			internalCollection = new BigList<ITextMarker>();
		}

		/// <summary>
		/// All four events are raised with the owning TextEditor as sender, not this collection.
		/// </summary>
		private void OnTextMarkerAdded(TextMarkerEventArgs e) {
			if (this.TextMarkerAdded != null)
				this.TextMarkerAdded(this.textEditor, e);
		}

		/// <summary>
		/// With subscribers the result is true and only e.Cancel can stop the add; with none, an
		/// IncrementalSearch marker is refused and Add returns null.
		/// </summary>
		private bool OnTextMarkerAdding(TextMarkerEventArgs e) {
			if (this.TextMarkerAdding != null) {
				this.TextMarkerAdding(this.textEditor, e);
				return true;
			}
			return e.TextMarker.MarkerType != TextMarkerType.IncrementalSearch;
		}
		private void OnTextMarkerChanged(TextMarkerEventArgs e) {
			if (this.TextMarkerChanged != null)
				this.TextMarkerChanged(this.textEditor, e);
		}

		private void OnTextMarkerDeleted(TextMarkerEventArgs e) {
			if (this.TextMarkerDeleted != null) 
				this.TextMarkerDeleted(this.textEditor, e);
		}


		private void SubscribeMarkerEvents(TextMarker textMarker, bool subscribe) {
			if (subscribe) {
				textMarker.TextSpanChanged += new TextMarker.TextMarkerPositionChangedEventHandler(textMarker_TextSpanChanged);
				textMarker.MarkerDeleting += new EventHandler(textMarker_MarkerDeleting);
			}
			else {
				textMarker.TextSpanChanged -= new TextMarker.TextMarkerPositionChangedEventHandler(textMarker_TextSpanChanged);
				textMarker.MarkerDeleting -= new EventHandler(textMarker_MarkerDeleting);
			}
		}

		private void InternalAddMarker(TextMarker textMarker) {
			lock (this.internalCollection) {
				this.internalCollection.Add(textMarker);
				this.SubscribeMarkerEvents(textMarker, true);
				this.markersManager.AddTextMarker(textMarker);
			}
		}

		private void InternalRemoveMarker(TextMarker textMarker) {
			lock (this.internalCollection) {
				this.internalCollection.Remove(textMarker);
				this.SubscribeMarkerEvents(textMarker, false);
				this.markersManager.RemoveTextMarker(textMarker);
			}
		}

		private void textMarker_TextSpanChanged(TextMarker textMarker, TextSpan oldTextSpan) {
			this.OnTextMarkerChanged(new TextMarkerEventArgs(textMarker));
		}

		private void textMarker_MarkerDeleting(object sender, EventArgs e) {
			TextMarker textMarker = (TextMarker)sender;
			// Removal and unsubscribing happen before TextMarkerDeleted is raised, so handlers no
			// longer find the marker in the collection.
			this.InternalRemoveMarker(textMarker);
			this.OnTextMarkerDeleted(new TextMarkerEventArgs(textMarker));
		}

		public int Count {
			get {
				lock (this.internalCollection)
					return this.internalCollection.Count;
			}
		}

		public ITextMarker this[int index] {
			get {
				lock (this.internalCollection)
					return this.internalCollection[index];
			}
		}

		public IList<ITextMarker> GetMarkers(int line) {
			BigList<ITextMarker> members;
			lock (this.internalCollection) {
				// The list is cloned under the lock and filtered outside it, so the markers' spans
				// are read without holding the lock.
				members = this.internalCollection.Clone();
			}
			List<ITextMarker> result = new List<ITextMarker>(members.FindAll(tm => {
				int startLine = tm.TextSpan.Start.Y;
				int endLine = tm.TextSpan.End.Y;
				return (line >= startLine && line <= endLine) || line == startLine;
			}));
			result.Sort((tm1, tm2) => tm1.TextSpan.Start.X - tm2.TextSpan.Start.X);
			return result;
		}

		public ITextMarker Add(TextMarkerType markerType, TextSpan textSpan) {
			TextMarker textMarker = new TextMarker(markerType, textSpan);
			TextMarkerEventArgs e = new TextMarkerEventArgs(textMarker);
			// When null is returned the marker was never stored, subscribed or passed to the
			// manager.
			if (!this.OnTextMarkerAdding(e) || e.Cancel)
				return null;
			this.InternalAddMarker(textMarker);
			this.OnTextMarkerAdded(new TextMarkerEventArgs(textMarker));
			return textMarker;
		}

		public void BeginUpdate() {
			this.markersManager.BeginUpdate();
		}

		public void EndUpdate() {
			this.markersManager.EndUpdate();
		}

		public void RemoveAll() {
			lock (this.internalCollection) {
				// Removes the first item until the list is empty; unlike a marker's own Delete,
				// this raises no TextMarkerDeleted.
				while(this.internalCollection.Count > 0) {
					InternalRemoveMarker((TextMarker)this.internalCollection[0]);
				}
			}
		}

		#region IDisposable Members

		public void Dispose() {
			this.RemoveAll();
			this.markersManager.Dispose();
		}
		
		#endregion
	}
}
