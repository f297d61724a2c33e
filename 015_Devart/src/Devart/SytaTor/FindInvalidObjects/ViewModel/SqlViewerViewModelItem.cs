/*
 * Pairs a found invalid object with a text span in its source; SourceText reads through to the
 * model on each access.
 */
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.ViewModel
{
	public class SqlViewerViewModelItem
	{
		private InvalidObjectModel invalidObjectModel;

		private TextSpan position;

		public SqlViewerViewModelItem(InvalidObjectModel invalidObjectModel, TextSpan position)
		{
			this.invalidObjectModel = invalidObjectModel;
			this.Position = position;
		}

		public TextSpan Position
		{
			get
			{
				return this.position;
			}
			private set
			{
				this.position = value;
			}
		}

		public string SourceText
		{
			get
			{
				return this.invalidObjectModel.SourceText;
			}
		}
	}
}
