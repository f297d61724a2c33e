/*
 * Creates text editors by type, tracks which editor is active and saves and restores editor
 * bookmarks in project options. Load creates a FocusHook on the current thread. When it reports a
 * focus change, ActiveEditor is cleared if focus has left that editor, and an editor control's
 * Disposed event also clears it. Load also creates the Disposed handler that ActiveEditor
 * attaches, so it must run before the active editor is set and before Unload. Search requests go
 * to the active editor. Bookmarks are stored as Bookmarks/Document/Bookmark XML.
 */
using System;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Shell.Common;
using System.Globalization;

namespace Devart.Shell
{
	[Guid("AA296E15-3DF0-454a-B6D0-15A68DEBDCF0")]
	public class TextEditorService : Devart.Shell.ITextEditorService, IService, ITextSearchProvider, IDisposable, IPersistProjectOptions
	{
		#region CTOR&DTOR
		public TextEditorService()
		{
		}

		~TextEditorService()
		{
			// The finalizer only sets the flag; ActiveEditor is not touched because the managed
			// objects it refers to may already be finalized.
			DisposeInternal(false);
		}

		public virtual object CreateEditor(TextEditorType editorType)
		{
			ITextEditor editor = null;
			// The first five types get an F1 help keyword and a popup menu bar. For example,
			// HtmlPreview uses the code editor keyword with PopupCodeEditor, and
			// EntityMappingEditor reuses the XML editor keyword. The last four types are returned
			// as constructed. Any other value reaches the NotSupportedException.
			switch (editorType)
			{
				case TextEditorType.TextEditor:
					editor = new TextEditor();
					if (editor.HelpContext != null)
						editor.HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.TextEditor, HelpKeywordUsage.F1));
					editor.SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupTextEditor"]);
					return editor;
				case TextEditorType.XmlEditor:
					editor = new XmlEditor();
					if (editor.HelpContext != null)
						editor.HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.XmlEditor, HelpKeywordUsage.F1));
					editor.SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupTextEditor"]);
					return editor;
				case TextEditorType.EntityMappingEditor:
					editor = new Editors.EntityMappingEditorControl();
					if (editor.HelpContext != null)
						editor.HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.XmlEditor, HelpKeywordUsage.F1));
					editor.SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupTextEditor"]);
					return editor;
				case TextEditorType.HtmlPreview:
					editor = new HtmlEditor();
					if (editor.HelpContext != null)
						editor.HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.CodeEditor, HelpKeywordUsage.F1));
					editor.SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupCodeEditor"]);
					return editor;
				case TextEditorType.ExecPlan:
					editor = new Editors.ExecPlanEditorControl();
					if (editor.HelpContext != null)
						editor.HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.TextEditor, HelpKeywordUsage.F1));
					editor.SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupSyntaxEditor"]);
					return editor;
				case TextEditorType.CodeEditor:
					return new CodeEditor();
				case TextEditorType.Hex:
					return new HexEditor();
				case TextEditorType.Null:
					return new Editors.NullTextEditor();
				case TextEditorType.RawText:
					return new Editors.RawTextEditor();
			}
			throw new NotSupportedException("Specified editorType is not supported");
		}

		public void Load()
		{
			m_hook = new Editors.FocusHook();
			m_hook.FocusChanged += new EventHandler(hook_FocusChanged);
			m_activeEditorDisposedHandler = new EventHandler(ActiveEditor_Disposed);
		}

		public virtual void Unload()
		{
			// Load must have run first, since m_hook is created there. Dispose then clears
			// ActiveEditor, which raises ActiveEditorChanged if an editor was active.
			m_hook.Dispose();
			Dispose();
		}

		#region IDisposable Members
		public void Dispose()
		{
			DisposeInternal(true);
			GC.SuppressFinalize(this);
		}

		private void DisposeInternal(bool disposing)
		{
			if (m_disposed)
				return;
			if (disposing)
			{
				// Clearing through the property unsubscribes from the old editor's Disposed event
				// and notifies listeners.
				this.ActiveEditor = null;
			}
			m_disposed = true;
		}
		#endregion

		#endregion

		#region ActiveEditor, ActiveEditorChanged
		public ITextEditor ActiveEditor
		{
			get
			{
				return m_activeEditor;
			}
			set
			{
				// Assigning the current value does nothing. Otherwise the Disposed subscription
				// moves from the old editor to the new one (only for editors that are Controls),
				// so disposing the active editor resets ActiveEditor to null.
				if (m_activeEditor != value)
				{
					if (m_activeEditor is Control)
						((Control)m_activeEditor).Disposed -= m_activeEditorDisposedHandler;
					m_activeEditor = value;
					if (m_activeEditor is Control)
						((Control)m_activeEditor).Disposed += m_activeEditorDisposedHandler;

					OnActiveEditorChanged();
				}
			}
		}

		public event EventHandler ActiveEditorChanged
		{
			add
			{
				EventHandler handler = m_activeEditorChanged;

				EventHandler current;
				// Lock-free add: the combined delegate is stored only if the field still holds the
				// value it was built from. If another thread changed the field in between,
				// CompareExchange returns the newer value and the loop combines again, so no
				// concurrent subscription is lost.
				do
				{
					current = handler;
					EventHandler combined = (EventHandler)Delegate.Combine(current, value);
					handler = Interlocked.CompareExchange(ref m_activeEditorChanged, combined, current);
				} while (handler != current);
			}
			remove
			{
				EventHandler handler = m_activeEditorChanged;

				EventHandler current;
				do
				{
					// Same compare-and-swap retry as add, using Delegate.Remove.
					current = handler;
					EventHandler toBeRemoved = (EventHandler)Delegate.Remove(current, value);
					handler = Interlocked.CompareExchange(ref m_activeEditorChanged, toBeRemoved, current);
				} while (handler != current);
			}
		}
		#endregion

		#region ITextSearchProvider Members
		public int ItemCount
		{
			get
			{
				if (SearchTarget == null)
					return 0;

				return SearchTarget.ItemCount;
			}
		}

		public ITextSearchProvider NextTarget
		{
			get
			{
				// Returns null, so searching stops after this service's target.
				return null;
			}
		}

		public ITextSearchProvider SearchTarget
		{
			get
			{
				if (m_activeEditor != null)
					return (m_activeEditor as ITextSearchProvider).SearchTarget;

				return null;
			}
		}
		#endregion

		#region IPersistProjectOptions Members
		public bool LoadProjectOptions(XmlTextReader reader)
		{
			// Reads child elements until the enclosing end tag. Only Bookmarks is accepted; any
			// other tag throws XmlException. The layout is the one SaveProjectOptions writes.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;

				if (reader.Name == "Bookmarks")
				{
					// An empty Bookmarks element has no children, so this loop is skipped for it.
					while (!reader.IsEmptyElement && reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement)
						{
							XmlHelper.CheckTag(reader, "Bookmarks", true);
							break;
						}

						XmlHelper.CheckTag(reader, "Document", false);
						string moniker = reader.GetAttribute("Moniker");
						ITextEditor editor = null;
						// Bookmarks apply only to documents that are open; the editor is taken
						// from the Text view, or else from the Code view. If no editor is found,
						// the Bookmark elements are still read so the reader stays in step, but
						// nothing is set.
						IDocument doc = ServiceManager.Documents.FindDocument(moniker);
						if (doc != null)
						{
							IDocumentView dv = doc.Views["Text"];
							if (dv != null)
								editor = dv.Control as ITextEditor;
							else
							{
								dv = doc.Views["Code"];
								if (dv != null)
									editor = dv.Control as ITextEditor;
							}
						}

						while (reader.Read())
						{
							if (reader.NodeType == XmlNodeType.EndElement)
							{
								XmlHelper.CheckTag(reader, "Document", true);
								break;
							}

							//bookmark
							XmlHelper.CheckTag(reader, "Bookmark", false);
							string lineStr = reader.GetAttribute("Line");
							string posStr = reader.GetAttribute("Character");

							if (editor != null && !String.IsNullOrEmpty(lineStr) && !String.IsNullOrEmpty(posStr))
							{
								int line;
								int pos;
								try
								{
									// Invariant culture matches how SaveProjectOptions wrote the
									// numbers. A malformed or overflowing value is traced and only
									// that bookmark is skipped.
									line = Int32.Parse(lineStr, CultureInfo.InvariantCulture);
									pos = Int32.Parse(posStr, CultureInfo.InvariantCulture);
								}
								catch (FormatException e)
								{
									Devart.Shell.Common.Tracer.WriteException(e);
									continue;
								}
								catch (OverflowException e)
								{
									Devart.Shell.Common.Tracer.WriteException(e);
									continue;
								}
								if (line >= editor.LinesCount)
									continue;
								if (pos != 0 && pos >= editor.GetLineLength(line))
									continue;
								((TextEditor)editor).Bookmarks.SetBookMark(new System.Drawing.Point(pos, line), Int32.MaxValue);
							}
						}
					}
				}
				else
					throw new XmlException(String.Format(CultureInfo.CurrentCulture, "Unexpected tag '{0}'.", reader.Name));
			}
			return true;
		}

		public bool SaveProjectOptions(XmlTextWriter writer)
		{
			// Maps each document to its bookmark collection. Documents without a TextEditor
			// or without bookmarks are left out.
			System.Collections.Hashtable docs = new System.Collections.Hashtable();
			if (ServiceManager.Documents.Count > 0)
			{
				foreach (IDocument doc in ServiceManager.Documents)
				{
					TextEditor editor = null;

					IDocumentView view = doc.Views["Text"];
					if (view != null)
						editor = view.Control as TextEditor;
					else
					{
						view = doc.Views["Code"];
						if (view != null)
							editor = view.Control as TextEditor;
					}
					if (editor != null && editor.Bookmarks.Count > 0)
						docs.Add(doc, editor.Bookmarks);
				}
			}
			// With no bookmarks in any document, nothing is written and false is returned.
			if (docs.Count == 0)
				return false;
			// Writes one Document element per document, identified by Moniker, each holding
			// Bookmark elements with Line and Character attributes.
			writer.WriteStartElement("Bookmarks");
			foreach (IDocument doc in docs.Keys)
			{
				writer.WriteStartElement("Document");
				writer.WriteAttributeString("Moniker", doc.Moniker);

				foreach (QWhale.Editor.TextSource.IBookMark bookmark in docs[doc] as QWhale.Editor.TextSource.IBookMarks)
				{
					writer.WriteStartElement("Bookmark");
					writer.WriteAttributeString("Line", bookmark.Line.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("Character", bookmark.Pos.ToString(CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			return true;
		}
		#endregion

		#region Internal
		protected virtual void OnFocusChanged()
		{
			Control ctrl = m_activeEditor as Control;

			// Runs on every focus change the hook reports. ContainsFocus includes child controls,
			// so moving focus within the editor keeps it active, while moving focus outside it
			// clears ActiveEditor.
			if (ctrl != null && !ctrl.ContainsFocus)
			{
				this.ActiveEditor = null;
			}
		}

		private void OnActiveEditorChanged()
		{
			if (m_activeEditorChanged != null)
				m_activeEditorChanged(this, EventArgs.Empty);
		}

		private void ActiveEditor_Disposed(object sender, EventArgs e)
		{
			this.ActiveEditor = null;
		}

		private void hook_FocusChanged(object sender, EventArgs e)
		{
			OnFocusChanged();
		}
		#endregion

		#region Fields
		private ITextEditor m_activeEditor;
		private EventHandler m_activeEditorDisposedHandler;
		private bool m_disposed;
		/// <summary>
		/// Backing delegate for the ActiveEditorChanged event accessors.
		/// </summary>
		private EventHandler m_activeEditorChanged;
		private Editors.FocusHook m_hook;
		#endregion
	}
}
