/*
 * Converts a character position into a display column, expanding tabs to the next multiple of the
 * TabSize option.
 */
using System.Drawing;

namespace Devart.Shell.Common
{
	public static class TextEditorExtensions
	{
		#region Find position routine

		public static int GetColumnFromPosition(this ITextEditor editor, Point position)
		{
			string lineText = editor.GetLine(position.Y);
			int res = 0;
			// Characters past the line end count one column each. Example with tab size 4: for a
			// tab followed by ab, X 2 gives 4 + 1 = 5.
			if (string.IsNullOrEmpty(lineText))
				res = position.X;
			else if (position.X > lineText.Length)
				res = GetLineLength(lineText) + position.X - lineText.Length;
			else
				res = GetLineLength(lineText.Substring(0, position.X));
			return res;
		}

		private static int GetLineLength(string line)
		{
			int res = 0;
			int tabSize = (int)ServiceManager.Options.GetValue("Text", "TabSize");
			foreach (char ch in line)
				if (ch != '\t')
					++res;
				else
					res += tabSize - (res % tabSize);
			return res;
		}

		#endregion
	}
}
