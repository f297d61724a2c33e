/*
 * Read-only DevExpress grid view for previewing import data, with no editing, sorting, filtering,
 * column moving or group panel and single-cell focus. Row indicators show 1-based row numbers.
 * DBNull cells are drawn in italics with ColumnMappingControl's null text. Cells covered by keyed
 * ColorRange rectangles get that range's back color. Add, update, remove and clear each call
 * LayoutChanged so the grid repaints. The indicator text color follows the visual style service's
 * container back color, which is re-read on StyleChanged and unsubscribed on dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;


namespace DataImportWizards
{
    internal class PreviewGridView : CustomGridView
    {
        /// <summary>
        /// Italic form of the UI font, applied to cells whose value is DBNull.
        /// </summary>
        private Font _emptyFont;
        /// <summary>
        /// Indicator text color; stays black when no visual style service is registered.
        /// </summary>
        private Color _rangeColor = Color.Black;

        /// <summary>
        /// Searched in order when drawing, so where ranges overlap the one added later decides the
        /// cell color.
        /// </summary>
        private List<ColorRange> _colorRanges = new List<ColorRange>();
       

        public PreviewGridView() : base()
        {
            WinUtils.FixFPU();

            _emptyFont = new Font(VisualStyleConstants.FontUI, FontStyle.Italic);
            // Leaves room in the indicator column for the row numbers drawn by
            // grid_CustomDrawRowIndicator.
            IndicatorWidth = 50;

            OptionsView.ShowGroupPanel = false;

            OptionsSelection.EnableAppearanceFocusedCell = true;
            OptionsSelection.EnableAppearanceFocusedRow = false;
            OptionsSelection.EnableAppearanceHideSelection = false;
            OptionsSelection.MultiSelect = false;
            FocusRectStyle = DrawFocusRectStyle.CellFocus;

            OptionsView.ColumnAutoWidth = false;

            OptionsCustomization.AllowColumnMoving = false;
            OptionsCustomization.AllowColumnResizing = true;
            OptionsCustomization.AllowSort = false;
            OptionsCustomization.AllowFilter = false;

            OptionsView.RowAutoHeight = false;
            OptionsBehavior.Editable = false;

            this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            
            CustomDrawRowIndicator += new RowIndicatorCustomDrawEventHandler(grid_CustomDrawRowIndicator);
            CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(grid_CustomDrawColumnHeader);
            CustomDrawCell += new RowCellCustomDrawEventHandler(grid_CustomDrawCell);            

            CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(gvSheet_CustomColumnDisplayText);            

            OptionsNavigation.UseTabKey = false;

           
            // The service may be absent, in which case the color is never updated.
            var visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
            if (visualStyleService != null)
            {
                _rangeColor = visualStyleService.GetColor(SkinColors.ContainerBackColor);
                visualStyleService.StyleChanged += new EventHandler(visualStyleService_StyleChanged);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                var visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
                if (visualStyleService != null)
                    visualStyleService.StyleChanged -= new EventHandler(visualStyleService_StyleChanged);
            }
        }

        void visualStyleService_StyleChanged(object sender, EventArgs e)
        {
            _rangeColor = ((IVisualStyleService)sender).GetColor(SkinColors.ContainerBackColor);
        }
        
        /// <summary>
        /// Фиксит цвет хаддера грида
        /// </summary>
        /// <param name="sender"> объект отрисовывающий грид</param>
        /// <param name="e"></param>
        private void grid_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            // Keeps headers drawn in the normal state even while hovered or pressed.
            e.Info.State = DevExpress.Utils.Drawing.ObjectState.Normal;
        }

        private void grid_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            // Row handle 0 is shown as "1". Negative handles keep their default text.
            if(e.RowHandle >= 0)
                e.Info.DisplayText = (e.RowHandle + 1).ToString();

            e.Info.ImageIndex = -1; // Disable rendering of error signs
            e.Appearance.ForeColor = _rangeColor;
        }

        private void grid_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Skips indicator and other non-data cells, which have no column or have a negative
            // handle.
            if (e.Column == null || e.RowHandle < 0)
                return;

            if (e.CellValue == DBNull.Value)
                e.Appearance.Font = _emptyFont;

            // X is the column's position in Columns and Y the row handle. For example, Bounds (1,
            // 0, 2, 3) covers columns 1–2 and rows 0–2, since Contains includes the left and top
            // edges but not the right and bottom ones, so point (2, 2) matches and (3, 0) does
            // not.
            var point = new Point(this.Columns.IndexOf(e.Column), e.RowHandle);

            _colorRanges.ForEach(range =>
                {
                    if (range.Bounds.Contains(point))
                    {
                        e.Appearance.BackColor = range.Color;
                        e.Appearance.Options.UseBackColor = true;
                    }
                });
        }

        #region CONTROL SETTINGS
        private void gvSheet_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Value == DBNull.Value)
                e.DisplayText = ColumnMappingControl.NullDisplayText;
        }
        #endregion

        #region Range work

        /// <summary>
        /// Keys are not checked here, and UpdateRange and RemoveRange act only on the first range
        /// with a given key.
        /// </summary>
        public void AddRange(ColorRange range)
        {
            _colorRanges.Add(range);
            LayoutChanged();
        }

        /// <summary>
        /// The new range may carry a different key. If no key matches, the result is false and no
        /// repaint happens.
        /// </summary>
        public bool UpdateRange(string name, ColorRange newInfo)
        {
            for (int i = 0; i < _colorRanges.Count; i++)
            {
                if (_colorRanges[i].Key == name)
                {
                    _colorRanges[i] = newInfo;
                    LayoutChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first range with the key is removed; returns false and skips the repaint when
        /// none matches.
        /// </summary>
        public bool RemoveRange(string name)
        {
            for (int i = 0; i < _colorRanges.Count; i++)
            {
                if (_colorRanges[i].Key == name)
                {
                    _colorRanges.RemoveAt(i);
                    LayoutChanged();
                    return true;
                }
            }
            return false;
        }

        public ColorRange[] GetRanges()
        {
            // ColorRange is a struct, so the array holds copies and changing them does not affect
            // the grid.
            return _colorRanges.ToArray();
        }

        public void ClearRanges()
        {
            _colorRanges.Clear();
            LayoutChanged();
        }
        

        #endregion
    }
}
