/*
 * Wraps an ICodeEditor as a text buffer: Text and TextLength pass straight through to the editor.
 * The constructor rejects null, so every member can assume an editor is set.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell
{
	public class CodeEditorBuffer : ICodeEditorBuffer, ITextBuffer
	{
		private ICodeEditor codeEditor;

		public ICodeEditor CodeEditor
		{
			get
			{
				return codeEditor;
			}
			private set
			{
				codeEditor = value;
			}
		}

		public string Text
		{
			get
			{
				return CodeEditor.Text;
			}
			set
			{
				CodeEditor.Text = value;
			}
		}

		public int TextLength
		{
			get
			{
				return CodeEditor.TextLength;
			}
		}

		public IList<string> Strings
		{
			get
			{
				// The direct cast throws InvalidCastException if the wrapped editor does not also
				// implement ITextEditorEx.
				return ((ITextEditorEx)CodeEditor).Lines;
			}
		}

		public CodeEditorBuffer(ICodeEditor textEditor)
		{
			if (textEditor == null)
			{
				throw new ArgumentNullException("textEditor");
			}
			CodeEditor = textEditor;
		}
	}
}
