/*
 * Table style for Excel export that adds horizontal and vertical line styles and a grid colour to
 * the line width inherited from TableStyle. All three added properties are hidden from the
 * property grid and from IntelliSense.
 */
using System.ComponentModel;
using System.Drawing;
namespace Devart.SytaTor.DataExport.Excel
{
    public class ExcelTableStyle : TableStyle<LineStyles>
    {
        private Color _gridLineColor;

        private LineStyles _horLinesStyle;

        private LineStyles _verLinesStyle;

        /// <summary>
        /// Every line setting starts as Thin and the grid colour as black.
        /// </summary>
        public ExcelTableStyle()
        {
            LineWidth = LineStyles.Thin;
            _horLinesStyle = LineStyles.Thin;
            _verLinesStyle = LineStyles.Thin;
            _gridLineColor = Color.Black;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Shell.Persistent]
        public LineStyles VerLinesStyle
        {
            get { return _verLinesStyle; }
            set { _verLinesStyle = value; }
        }

        [Shell.Persistent]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public LineStyles HorLinesStyle
        {
            get { return _horLinesStyle; }
            set { _horLinesStyle = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Shell.Persistent]
        public Color GridLineColor
        {
            get { return _gridLineColor; }
            set { _gridLineColor = value; }
        }
    }
}
