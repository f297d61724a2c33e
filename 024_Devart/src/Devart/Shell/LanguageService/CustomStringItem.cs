/*
 * Line item that holds no text of its own: it reads and writes its string through a StringListEx
 * at Index, and it sizes textData to the string's length on each change.
 */
using QWhale.Editor.TextSource;

namespace Devart.Shell.LanguageService
{
	internal class CustomStringItem : StringItem
	{
		private Devart.Shell.Common.StringListEx source;

		public CustomStringItem(Devart.Shell.Common.StringListEx source, int index) : base(null)
		{
			this.source = source;
			this.Index = index;
			this.OnStringChanged();
		}

		public override string String
		{
			get
			{
				return this.source[this.Index];
			}
			set
			{
				// Null assignments are ignored, which leaves the source line and textData
				// unchanged.
				if (value != null)
				{
					this.source[this.Index] = value;
					this.OnStringChanged();
				}
			}
		}

		public int Index{get; internal set;}

		protected override void OnStringChanged()
		{
			this.textData = new short[this.String.Length];
		}
	}
}
