/*
 * Serves the "TextPrint" option group by reading through to the "Text" styles group, so printing
 * uses the editor's styles and values, except that the current line is never highlighted.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Common.OptionGroup;
using QWhale.Editor;
using Devart.Shell.Common;

namespace Devart.Shell
{
	[OptionGroup(Name = "TextPrint")]
	public sealed class TextPrintOptionGroup : Common.OptionGroup.SimpleOptionGroup
	{
		private IEditorStylesOptionGroup stylesOptionGroup;

		public TextPrintOptionGroup()
		{
			// Cоздаем оптионгруппу TextPrint, которая будет редактировать группу стилей Text 
			stylesOptionGroup = ServiceManager.Options.GetOptionGroup("Text") as IEditorStylesOptionGroup;
		}

		public override object GetValue(string optionName)
		{
			// Every option reads as null when the "Text" group is missing or is not an
			// IEditorStylesOptionGroup, because the as-cast then left this field null.
			if (stylesOptionGroup == null)
				return null;

			if (optionName == stylesOptionGroup.StylesOptionName)
				return stylesOptionGroup.GetStyles(false);
			
			// Для печати подсветка текущей строки не используется
			if (optionName == "HighlightCurrentLine")
				return false;

			return stylesOptionGroup.GetValue(optionName);
		}
	}
}
