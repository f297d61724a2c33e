/*
 * Base class for taggers: derived classes supply tags through DoGetTags, while this class handles
 * the enabled switch and the TagsChanged event. Changing Enabled raises TagsChanged over the whole
 * current buffer snapshot. While disabled, GetTags returns a shared empty array without calling
 * DoGetTags.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;

namespace Devart.SytaTor.Integration.Text.Tagging
{
	/// <summary>
	/// Represents an abstract base class for creating custom taggers in a text buffer.
	/// </summary>
	public abstract class Tagger<T>: ITagger<T>, IDisposable where T: ITag
	{
		#region ITagger members

		public Tagger(ITextBuffer buffer)
		{
			_buffer = buffer;
		}

		~Tagger()
		{
			Dispose(false);
		}

		public void Dispose()
		{
            Dispose(true);
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Derived classes override this to release resources; the finalizer passes false and
		/// Dispose passes true.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{ }

		public IEnumerable<ITagSpan<T>> GetTags(NormalizedSnapshotSpanCollection spans)
		{
			if (!Enabled)
				return _Empty;
			return DoGetTags(spans);
		}

		public event EventHandler<SnapshotSpanEventArgs> TagsChanged
		{
			add { _tagsChanged += value; }
			remove { _tagsChanged -= value;  }
		}

		protected abstract IEnumerable<ITagSpan<T>> DoGetTags(NormalizedSnapshotSpanCollection spans);

		#endregion // ITagger members

		protected void OnTagsChanged(SnapshotSpanEventArgs args)
		{
			if (_tagsChanged != null)
				_tagsChanged(this, args);
		}

		protected void RebuildTags()
		{
			// The span covers the snapshot from position 0 to its length, e.g. 0 to 120 for a
			// 120-character buffer.
			OnTagsChanged(new SnapshotSpanEventArgs(new SnapshotSpan(Buffer.CurrentSnapshot, 0, Buffer.CurrentSnapshot.Length)));
		}

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			protected set
			{
				// Setting the current value again raises nothing.
				if (_enabled == value)
					return;
				_enabled = value;
				RebuildTags();
			}
		}

		private bool _enabled = true;

		protected ITextBuffer Buffer
		{
			get { return _buffer; }
		}
		
		private readonly ITextBuffer _buffer;

		private EventHandler<SnapshotSpanEventArgs> _tagsChanged;
		private static readonly ITagSpan<T>[] _Empty = new ITagSpan<T>[0];
	}
}
