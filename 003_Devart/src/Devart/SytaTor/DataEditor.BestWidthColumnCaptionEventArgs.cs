/*
 * Event arguments that carry one grid column to handlers and let a handler set a custom caption
 * string for it.
 */
using System;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace Devart.SytaTor
{
    internal class BestWidthColumnCaptionEventArgs : EventArgs
    {
        private readonly GridColumn column;
        /// <summary>
        /// Null until a handler assigns it; the setter applies no check, so null or empty can be
        /// set again.
        /// </summary>
        private string customCaption;

        public BestWidthColumnCaptionEventArgs(GridColumn column)
        {
            this.column = column;
        }

        public GridColumn Column
        {
            get
            {
                return column;
            }
        }

        public string CustomCaption
        {
            get
            {
                return customCaption;
            }
            set
            {
                customCaption = value;
            }
        }
    }
}
