using DevExpress.XtraEditors;
using System;
using System.Drawing;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Represents SimpleButton that can grow width and/or height when size of text is changing.
	/// </summary>
	public class AutoSizeSimpleButton : SimpleButton
	{
		private AutoSizeType autoSizeType;

		/// <summary>
		/// Initializes a new instance of <c>SimpleButton</c> with default height=23 and width=75.
		/// </summary>
		public AutoSizeSimpleButton()
		{
			Height = 23;
			Width = 75;
		}

		/// <summary>
		/// Determines how button will change its size if new text will be more or less that the original button text.
		/// </summary>
		public AutoSizeType AutoSizeType
		{
			get
			{
				return autoSizeType;
			}
			set
			{
				autoSizeType = value;
				AdjustSizeByText();
			}
		}

		private bool CheckAutoSizeType(AutoSizeType type)
		{
			return ((autoSizeType & type) != 0);
		}

		private void AdjustSizeByText()
		{
			if (autoSizeType == AutoSizeType.Disabled)
				return;
			int                  newWidth  = Width;
			int                  newHeight = Height;
			Size preferedSize = CalcBestSize();

			if (preferedSize.Width > newWidth)
			{
				newWidth = CheckAutoSizeType(AutoSizeType.GrowWidth) ? preferedSize.Width : newWidth;
			}
			else
				newWidth = CheckAutoSizeType(AutoSizeType.ShrinkWidth) ? preferedSize.Width : newWidth;

			if (preferedSize.Height > newHeight)
			{
				newHeight = CheckAutoSizeType(AutoSizeType.GrowHeight) ? preferedSize.Height : newHeight;
			}
			else
				newHeight = CheckAutoSizeType(AutoSizeType.ShrinkHeight) ? preferedSize.Height : newHeight;

			Size = new Size(newWidth, newHeight);
		}

		/// <summary>
		/// Raises the <see cref="Control.TextChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			AdjustSizeByText();
		}
	}
}
