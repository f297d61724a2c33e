/*
 * Shared 4 px margin and padding defaults for WinForms layouts, plus fluent extension methods that
 * change a control's Margin per side. The sides come from an AnchorStyles flag combination. Each
 * flag is checked on its own, so several sides can change in one call, and AnchorStyles.None
 * changes nothing. Both methods return the same control so calls can be chained.
 */
using System.Windows.Forms;

namespace Devart.Shell.UI.Forms
{
    public static class Paddings
    {
        #region Public Constants

        public const int DefaultMarginIndent = 4;
        public const int DefaultPaddingIndent = 4;

        #endregion

        #region Public Static Readonly Fields

        /// <summary>
        /// Padding(int) applies the value to all four sides.
        /// </summary>
        public static readonly Padding DefaultMargin = new Padding(DefaultMarginIndent);
        public static readonly Padding DefaultPadding = new Padding(DefaultPaddingIndent);

        #endregion

        #region Extension Methods

        /// <summary>
        /// Adds twice the default indent per multiplier to each selected side. For example,
        /// Left|Top with multiplier 2 adds 16 px to the left and top margins and keeps the right
        /// and bottom.
        /// </summary>
        public static Control Indent(this Control control, AnchorStyles direction, int multiplier = 1)
        {
            if ((direction & AnchorStyles.Left) == AnchorStyles.Left)
                control.Margin = new Padding(control.Margin.Left + DefaultMarginIndent * 2 * multiplier, control.Margin.Top, control.Margin.Right, control.Margin.Bottom);

            if ((direction & AnchorStyles.Right) == AnchorStyles.Right)
                control.Margin = new Padding(control.Margin.Left, control.Margin.Top, control.Margin.Right + DefaultMarginIndent * 2 * multiplier, control.Margin.Bottom);

            if ((direction & AnchorStyles.Top) == AnchorStyles.Top)
                control.Margin = new Padding(control.Margin.Left, control.Margin.Top + DefaultMarginIndent * 2 * multiplier, control.Margin.Right, control.Margin.Bottom);

            if ((direction & AnchorStyles.Bottom) == AnchorStyles.Bottom)
                control.Margin = new Padding(control.Margin.Left, control.Margin.Top, control.Margin.Right, control.Margin.Bottom + DefaultMarginIndent * 2 * multiplier);

            return control;
        }

        /// <summary>
        /// Sets the margin of each selected side to zero and keeps the other sides.
        /// </summary>
        public static Control Stick(this Control control, AnchorStyles direction)
        {
            if ((direction & AnchorStyles.Left) == AnchorStyles.Left)
                control.Margin = new Padding(0, control.Margin.Top, control.Margin.Right, control.Margin.Bottom);

            if ((direction & AnchorStyles.Right) == AnchorStyles.Right)
                control.Margin = new Padding(control.Margin.Left, control.Margin.Top, 0, control.Margin.Bottom);

            if ((direction & AnchorStyles.Top) == AnchorStyles.Top)
                control.Margin = new Padding(control.Margin.Left, 0, control.Margin.Right, control.Margin.Bottom);

            if ((direction & AnchorStyles.Bottom) == AnchorStyles.Bottom)
                control.Margin = new Padding(control.Margin.Left, control.Margin.Top, control.Margin.Right, 0);

            return control;
        }

        #endregion
    }
}
