/*
 * Wraps a native grid column object and exposes its type, text format, index and pixel width by
 * reading named members through the Accessor reflection helper. The column type is read once in
 * the constructor. The other values are read from the native object on every access, so they
 * reflect its current state.
 */
using Devart.SytaTor.Integration.Interfaces;
using System;
using System.Windows.Forms;

namespace Devart.SytaTor.Integration
{
    internal class GridColumn : IGridColumn, IDisposable
    {
        /// <summary>
        /// IsTextColumn compares ColumnType against exactly these two codes, and any other code
        /// counts as non-text.
        /// </summary>
        private readonly int GridColType_Text = 5;
        private readonly int GridColType_FixedText = 1;

        public GridColumn(object column)
        {
            this.ColumnNative = column;
            this.ColumnType = Devart.Shell.Common.Utils.Accessor.Get<int>(ColumnNative, "m_myColType");
        }

        public void Dispose()
        {
            // Dispose only drops the reference to the native column.
            this.ColumnNative = null;
        }

        public int ColumnType { get; private set; }

        #region IGridColumn members

        public bool IsTextColumn
        {
            get { return ColumnType == GridColType_Text || ColumnType == GridColType_FixedText; }
        }

        public object ColumnNative { get; private set; }

        public TextFormatFlags TextFormat
        {
            get { return Devart.Shell.Common.Utils.Accessor.Get<TextFormatFlags>(ColumnNative, "m_textFormat"); }
        }

        public int ColumnIndex
        {
            get { return Devart.Shell.Common.Utils.Accessor.Get<int>(ColumnNative, "m_myColumnIndex"); }
        }

        public int WidthInPixels
        {
            get { return Devart.Shell.Common.Utils.Accessor.Get<int>(ColumnNative, "WidthInPixels"); }
        }

        #endregion
    }
}
