using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataImportWizards;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace Devart.SytaTor.DataImport
{
    /// <summary>
    /// Implements custom control PreviewControl.
    /// </summary>
    public class TextPreviewControl : ScalableControl
    {
        private static readonly Color rangeColorConst = Color.FromArgb(100, Color.LightGreen);

        private System.ComponentModel.IContainer components;
        private Ruler previewRuler;
        private ColumnHeader previewColumnsBar;
        private DevExpress.XtraEditors.HScrollBar scrollBarHorizontal;
        private DevExpress.XtraEditors.VScrollBar scrollBarVerical;
        private PanelControl panelHScroll;
        private Control divider;
        private ToolTipController tooltipController;

        private Range selectedRange;
        private bool readOnly;
        private IDisposable visualStylesOperation;
        private List<Marker> markers = new List<Marker>();
        private List<Range> ranges = new List<Range>();
        private TextPreviewGrid backgroundTable;
        private int markerInDragAndDrop = -1;

        #region Custom properties
        /// <summary>
        /// Gets or sets whether tooltips are enabled.
        /// </summary>
        public bool TooltipsEnable
        {
            get { return this.tooltipController.Active; }
            set
            {
                this.tooltipController.Active = value;
            }
        }

        /// <summary>
        /// Gets or sets a collection of displayed strings.
        /// </summary>
        public System.Collections.Generic.IList<string> Lines
        {
            get
            {
                return this.backgroundTable.GetLines();
            }
            set
            {
                // Passing the same list instance back does nothing, so markers the user has placed
                // are not reset.
                if (this.backgroundTable.GetLines() == value)
                    return;

                if (value == null)
                {
                    this.backgroundTable.SetLines(new List<string>());
                }
                else
                {
                    this.backgroundTable.ClearLines();
                    this.backgroundTable.SetLines(value);
                    // The ruler is scrolled to the longest line length so it covers the whole
                    // loaded text.
                    this.previewRuler.MaxLength = this.backgroundTable.GetMaxLength();
                }

                this.FillMarkers();
                // Scrolling resets to the top-left so an earlier offset is not applied to new
                // content.
                this.scrollBarVerical.Value = this.scrollBarHorizontal.Value = 0;
                this.AdjustScrollBars();
                this.InvalidateControls();
            }
        }

        /// <summary>
        /// Gets a collection containing all the regions.
        /// </summary>
        public System.Collections.Generic.List<Range> Ranges
        {
            get { return this.ranges; }
        }

        /// <summary>
        /// Gets or sets the specified selected range.
        /// </summary>
        public Range SelectedRange
        {
            get { return this.selectedRange; }
            set
            {
                if (this.selectedRange != value)
                {
                    if (value != null)
                    {
                        if (this.selectedRange != null)
                            this.selectedRange.Selected = false;

                        this.selectedRange = value;
                        this.selectedRange.Selected = true;
                    }
                    else
                    {
                        // Assigning null while nothing is selected reaches this line with
                        // selectedRange already null.
                        this.selectedRange.Selected = false;
                        this.selectedRange = null;
                    }

                    this.InvalidateControls();
                    OnSelectedRangeChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the ruler is visible.
        /// </summary>
        public bool RulerVisible
        {
            get { return this.previewRuler.Visible; }
            set
            {
                if (this.previewRuler.Visible != value)
                {
                    this.previewRuler.Visible = value;
                    UpdatePreviewTopMargins();
                    this.AdjustScrollBars();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether column heading is visible.
        /// </summary>
        public bool ColumnHeaderVisible
        {
            get { return this.previewColumnsBar.Visible; }
            set
            {
                if (this.previewColumnsBar.Visible != value)
                {
                    this.previewColumnsBar.Visible = value;
                    UpdatePreviewTopMargins();
                    this.AdjustScrollBars();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether changing of the string and marker regions is allowed.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set { this.readOnly = value; }
        }

        /// <summary>
        /// Gets or sets the color for the selected range.
        /// </summary>
        public Color RangeSelectionColor
        {
            get { return this.backgroundTable.GetSelectionColor(); }
            set { this.backgroundTable.SetSelectionColor(value); }
        }

        /// <summary>
        /// Gets or sets the color for selected markers.
        /// </summary>
        public Color MarkerColor
        {
            get { return this.backgroundTable.GetMarkerColor(); }
            set { this.backgroundTable.SetMarkerColor(value); }
        }

        /// <summary>
        /// Gets or sets the character that is used for sorting a text within columns.
        /// </summary>
        public char TextDelimiter
        {
            get { return this.backgroundTable.GetSeparatorChar(); }

            set
            {
                if (this.backgroundTable.GetSeparatorChar() != value)
                {
                    this.backgroundTable.SetSeparatorChar(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of lines to be skipped.
        /// </summary>
        public int SkipLines
        {
            get { return this.backgroundTable.GetDataStartRow(); }

            set
            {
                if (this.backgroundTable.GetDataStartRow() != value)
                {
                    this.backgroundTable.SetDataStartRow(value);
                }
            }
        }

        public int HeaderPosition
        {
            get
            {
                return this.backgroundTable.HeaderPosition;
            }
            set
            {
                if (this.backgroundTable.HeaderPosition != value)
                {
                    this.backgroundTable.HeaderPosition = value;
                }
            }

        }
        /// <summary>
        /// Gets a collection containing all set markers.
        /// </summary>
        public System.Collections.Generic.List<Marker> Markers
        {
            get { return this.markers; }
        }

        public int MaxLineLength
        {
            get { return this.backgroundTable.GetLongestLineLength(); }
        }

        #endregion

        #region Events
        /// <summary>
        /// Created an event which will be raised when a region is modified.
        /// </summary>
        public event EventHandler<RangeChangedEventArgs> RangeChanged;
        /// <summary>
        /// Created an event which will be raised when a region is deleted.
        /// </summary>
        public event EventHandler<RangeChangedEventArgs> RangeDeleted;
        /// <summary>
        /// Created an event which will be raised when the selected region is changed.
        /// </summary>
        public event EventHandler SelectedRangeChanged;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TextPreviewControl class.
        /// </summary>
        public TextPreviewControl()
        {
            InitializeComponent();
            previewColumnsBar.ScaleMetrics = backgroundTable.GetCellSize();
            previewRuler.ScaleMetrics = backgroundTable.GetCellSize();
            // The ruler height is scaled for the current DPI. The header and ruler take their
            // scale from the grid's cell size.
            previewRuler.Height = Devart.Shell.Common.Utils.WinUtils.Scale(previewRuler.Height);

            // The container is created after InitializeComponent and holds only the tooltip
            // controller, which Dispose then releases.
            components = new System.ComponentModel.Container();
            components.Add(tooltipController);

            // Style updates start when the visual style service becomes available. The returned
            // handle, disposed in Dispose, runs the cleanup that unsubscribes.
            visualStylesOperation = ServiceManager.DoWhenServiceCreated<IVisualStyleService>(IVisualStyleService_OnCreate, IVisualStyleService_OnCleanUp);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Disposes of the resources (other than memory) used by the control.
        /// </summary>
        /// <param name="disposing"> true to release both managed and unmanaged resources; false
        /// to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.visualStylesOperation.TryDispose();

                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Calculates the intervals between markers.
        /// </summary>
        private void FillMarkers()
        {
            markers.Clear();
            ranges.Clear();

            // No lines means no markers or ranges at all.
            if (Lines.Count == 0)
                return;

            // The marker at position 0 is the fixed left edge. It can be neither removed nor
            // dragged.
            Marker mark = new Marker(0);
            mark.MarkerPositionChanging += new EventHandler<MarkerPositionChangingEventArgs>(Mark_MarkerPositionChanging);
            mark.Removable = false;
            mark.Selectable = false;

            markers.Add(mark);

            // The end marker sits at the text width converted to character cells.
            Marker mark1 = new Marker(backgroundTable.GetTextWidth() / backgroundTable.GetCellSize().Width);
            mark1.MarkerPositionChanging += new EventHandler<MarkerPositionChangingEventArgs>(Mark_MarkerPositionChanging);

            markers.Add(mark1);

            AddAutomateRanges();
        }

        /// <summary>
        /// Adds a marker at the mouse position or removes the marker found there.
        /// </summary>
        /// <param name="mousePosX">The position of the mouse.</param>
        private void AddMarkerInMousePos(int mousePosX)
        {
            int mark = IsMarkerPosition(markers, backgroundTable.GetCellSize().Width, mousePosX);

            if (mark >= 0)
            {
                if (!markers[mark].Removable)
                    return;

                // The first and last markers define the outer edges, so removal is refused when
                // only two markers remain.
                if (markers.Count <= 2)
                    return;

                // Dragging stops before removal because markerInDragAndDrop is an index and would
                // point at the wrong marker once the list shifts.
                StopDragAndDrop();

                RemoveMarker(mark);
            }
            else
            {
                AddMarker(GetRaytoMouseMove(backgroundTable.GetCellSize().Width, mousePosX));
                this.SelectedRange = null;
            }
        }

        private static int GetRaytoMouseMove(int fontWidth, int mousePosX)
        {
            // Rounds to the nearest cell boundary rather than truncating, so a click past the
            // middle of a character snaps right. With a 9-pixel cell, x = 40 gives 4.44 and
            // becomes 4; x = 41 gives 4.56 and becomes 5.
            return Convert.ToInt32(mousePosX / (float)fontWidth);
        }

        private static Marker GetMarkerIndex(List<Marker> Markers, int fontWidth, int mousePosX)
        {
            int idxMarker = IsMarkerPosition(Markers, fontWidth, mousePosX);
            if (idxMarker >= 0)
                return Markers[idxMarker];

            return null;
        }

        private static int IsMarkerPosition(List<Marker> Markers, int fontWidth, int mousePosX)
        {
            if (CompareMarkerPosition(mousePosX, fontWidth))
            {
                int ray = GetRaytoMouseMove(fontWidth, mousePosX);


                for (int i = 0; i < Markers.Count; i++)
                {
                    if (Markers[i].Position == ray)
                        return i;
                }
            }

            return -1;
        }

        private static bool CompareMarkerPosition(int mousePosX, int fontWidth)
        {
            int remainder = 0;
            Math.DivRem(mousePosX, fontWidth, out remainder);

            // A click snaps to a marker only when it lands within about 3 pixels of a cell
            // boundary: remainders 0 to 2 or 8 and above count as hits, 3 to 7 do not. With a
            // 9-pixel cell, x = 37 gives remainder 1 and hits marker 4; x = 41 gives remainder 5
            // and misses.
            return remainder > 7 || remainder < 3;
        }

        /// <summary>
        /// Captures a mouse-move event and updates the PreviewControl:
        /// - gets position of the marker in the dragging;
        /// - generates mouse cursor;
        /// - shows tooltips;
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="mouseX">The position of the mouse.</param>
        /// <param name="mouseButton">A standard enumeration for the mouse buttons.</param>
        private void PreviewControl_MouseMove(object sender, int mouseX, MouseButtons mouseButton)
        {
            Control control = (Control)sender;

            if (markerInDragAndDrop >= 0)
            {
                if (mouseX < 0)
                    mouseX = 0;

                ChangeMarkerPosition(markerInDragAndDrop, mouseX);

                control.Cursor = Cursors.VSplit;

                Point pt = Control.MousePosition;
                // The hint is raised 12 pixels above the cursor so it does not cover the marker
                // being dragged.
                pt.Y -= 12;
                if (this.tooltipController.Active)
                    this.tooltipController.ShowHint(this.Markers[this.markerInDragAndDrop].ToString(), string.Empty, ToolTipLocation.TopLeft, pt);
            }
            else
            {
                this.tooltipController.HideHint();

                Marker markerpos = GetMarkerIndex(markers, backgroundTable.GetCellSize().Width, mouseX);
                if (markerpos != null && markerpos.Selectable && mouseButton == MouseButtons.None)
                    control.Cursor = Cursors.VSplit;
                else
                    control.Cursor = Cursors.Arrow;
                return;
            }
        }

        /// <summary>
        /// Hides the tooltip and interrupts a dragging operation.
        /// </summary>
        private void PreviewControl_MouseUp()
        {
            this.tooltipController.HideHint();
            if (markerInDragAndDrop >= 0)
            {
                StopDragAndDrop();
            }
        }

        /// <summary>
        /// Catches a mouse-down event and updates the PreviewControl:
        /// - starts dragging the marker under the cursor or selects the range under the cursor.
        /// </summary>
        /// <param name="isRangesTable">If true - mouse event was caught on the String area,
        /// else - Mouse event was caught on the ruler.</param>
        /// <param name="mouseX">The position of the mouse.</param>
        private void PreviewControl_MouseClick(bool isRangesTable, int mouseX)
        {
            int markerNumber = IsMarkerPosition(this.markers, this.backgroundTable.GetCellSize().Width, mouseX);
            if (markerNumber >= 0)
            {
                if (markers[markerNumber].Selectable)
                {
                    markers[markerNumber].Selected = true;
                    markerInDragAndDrop = markerNumber;
                }
            }
            else if (isRangesTable)
            {
                float pos = mouseX / (float)this.backgroundTable.GetCellSize().Width;
                foreach (Range item in this.ranges)
                {
                    // Strict comparisons mean a click exactly on a boundary selects nothing. A
                    // click on the range that is already selected also changes nothing.
                    if (item.X1 < pos && item.X2 > pos)
                    {
                        if (SelectedRange == item)
                            break;
                        else
                            SelectedRange = item;
                        return;
                    }
                }
            }
        }

        #region DragAndDop

        /// <summary>
        /// Stops a dragging operation.
        /// </summary>
        private void StopDragAndDrop()
        {
            if (markerInDragAndDrop != -1)
            {
                this.markers[markerInDragAndDrop].Selected = false;
                this.markerInDragAndDrop = -1;
            }
        }

        /// <summary>
        /// Changes the position of the marker in dragging operation.
        /// </summary>
        /// <param name="mrkNumber">The marker number in the drag point.</param>
        /// <param name="mouseX">The position of the mouse.</param>
        private void ChangeMarkerPosition(int mrkNumber, int mouseX)
        {
            int oldPos = this.Markers[mrkNumber].Position;
            this.Markers[mrkNumber].Position = GetRaytoMouseMove(this.backgroundTable.GetCellSize().Width, mouseX);

            // The control is repainted at once, and only when the marker actually moved to another
            // cell.
            if (oldPos != this.Markers[mrkNumber].Position)
                this.Refresh();

            // Dragging past the current maximum extends the text area, so the ruler and scrollbars
            // must be updated. The check is made before SetMaxLength changes the value.
            bool maxLenChanged = this.backgroundTable.GetMaxLength() < this.Markers[mrkNumber].Position;
            this.backgroundTable.SetMaxLength(this.Markers[mrkNumber].Position);

            if (maxLenChanged)
            {
                this.previewRuler.MaxLength = this.backgroundTable.GetMaxLength();
                this.AdjustScrollBars();
            }
        }
        #endregion

        /// <summary>
        /// Updates the top margin of the text area.
        /// </summary>
        private void UpdatePreviewTopMargins()
        {
            int topMargins = 0;

            if (this.previewColumnsBar.Visible)
                topMargins += this.previewColumnsBar.Height;

            if (this.previewRuler.Visible)
                topMargins += this.previewRuler.Height;

            this.backgroundTable.SetContentTop(topMargins);
        }

        #region Add ranges

        /// <summary>
        /// Adds ranges between adjacent markers.
        /// </summary>
        private void AddAutomateRanges()
        {
            // Ranges are matched to markers by index, so the marker list must be sorted first.
            // Range i always runs from markers[i] to markers[i + 1].
            markers.Sort();

            for (int i = 0; i < markers.Count - 1; i++)
            {
                Marker marker1 = markers[i];
                Marker marker2 = markers[i + 1];

                if (ranges.Count > i)
                {
                    // Only one missing range is inserted per call, at the first slot that does not
                    // match its marker pair, and then the method returns. Callers that leave more
                    // than one gap depend on later calls, such as the range-disposed handler, to
                    // fill the rest.
                    if (ranges[i].X1 != marker1.Position || ranges[i].X2 != marker2.Position)
                    {
                        ranges.Insert(i, GetNewRange(marker1, marker2));
                        return;
                    }
                }
                else
                    ranges.Add(GetNewRange(marker1, marker2));
            }
        }

        /// <summary>
        /// Adds a new marker to the range.
        /// </summary>
        /// <param name="mark">Positions of the range edges.</param>
        public void AddMarker(int mark)
        {
            // Positions beyond the current maximum line length are ignored, and so are duplicate
            // positions.
            if (mark > this.backgroundTable.GetMaxLength())
                return;

            for (int i = 0; i < markers.Count; i++)
            {
                if (markers[i].Position == mark)
                    return;
            }

            Marker marker = new Marker(mark);
            marker.MarkerPositionChanging += new EventHandler<MarkerPositionChangingEventArgs>(Mark_MarkerPositionChanging);
            marker.MarkerSelectedChanged += new EventHandler(Marker_MarkerSelectedChanged);
            markers.Add(marker);


            bool isSuccessins = false;
            for (int i = 0; i < ranges.Count; i++)
            {
                Range rg = ranges[i];
                // A marker that falls strictly inside a range splits it in two. The new marker has
                // only been appended, not sorted, so markers[i] and markers[i + 1] are still the
                // original bounds of range i.
                if (rg.X1 < marker.Position && rg.X2 > marker.Position)
                {
                    ranges.Remove(rg);
                    ranges.Insert(i, GetNewRange(markers[i], marker));
                    ranges.Insert(i + 1, GetNewRange(marker, markers[i + 1]));
                    // Disposing the old range raises RangeDisposed. Its handler removes the range,
                    // which is already gone from the list, runs AddAutomateRanges and reports the
                    // deletion to the host.
                    rg.Dispose();
                    isSuccessins = true;
                    break;
                }
            }

            // No range contained the marker, so it lies at or past the last marker. Sorting the
            // markers, extending the maximum length and regenerating ranges adds the new trailing
            // range.
            if (!isSuccessins)
            {
                markers.Sort();

                this.backgroundTable.SetMaxLength(marker.Position);
                this.AddAutomateRanges();
                this.InvalidateControls();
            }
        }

        /// <summary>
        /// Removes a marker from the range.
        /// </summary>
        /// <param name="markerIndex">The number of the deleted marker.</param>
        public void RemoveMarker(int markerIndex)
        {
            Marker mark = markers[markerIndex];
            markers.RemoveAt(markerIndex);
            markers.Sort();
            // Disposing the marker is expected to dispose the ranges that use it. Their
            // RangeDisposed handler then rebuilds the ranges from the remaining markers.
            mark.Dispose();
        }

        #endregion

        /// <summary>
        /// Replaces the existing markers with markers at the specified positions.
        /// </summary>
        /// <param name="newMarkers">Collection of new marker positions.</param>
        public void CopyMarkers(System.Collections.Generic.ICollection<int> newMarkers)
        {
            this.markers.Clear();
            this.ranges.Clear();

            // Both lists are empty at this point, so this only clears the display. Markers are
            // then added through AddMarker one by one. Positions beyond the maximum length or
            // repeated positions are skipped, and a null collection leaves no markers at all.
            this.AddAutomateRanges();
            this.InvalidateControls();

            if (newMarkers != null)
            {
                foreach (int item in newMarkers)
                {
                    AddMarker(item);
                }
            }
        }

        /// <summary>
        /// Resets the markers to their default state.
        /// </summary>
        /// <param name="lastPosition">New position for the last marker</param>
        public void ResetMarkers(int lastPosition)
        {
            this.markers.Clear();
            this.ranges.Clear();

            Marker mark = new Marker(0);
            mark.MarkerPositionChanging += new EventHandler<MarkerPositionChangingEventArgs>(Mark_MarkerPositionChanging);
            mark.Removable = false;
            mark.Selectable = false;

            this.markers.Add(mark);

            // With lastPosition of 0 or less only the start marker exists, so no ranges are
            // created.
            if (lastPosition > 0)
            {
                mark = new Marker(lastPosition);
                mark.MarkerPositionChanging += new EventHandler<MarkerPositionChangingEventArgs>(Mark_MarkerPositionChanging);
                this.markers.Add(mark);
                this.AddAutomateRanges();
            }

            this.InvalidateControls();
        }

        /// <summary>
        /// Adds a rule that highlights the specified characters with the specified color.
        /// </summary>
        /// <param name="id">Identifier of the rule.</param>
        /// <param name="c">Characters to highlight.</param>
        /// <param name="color">Highlight color.</param>
        public void AddCharInfo(string id, char[] c, Color color)
        {
            if (this.backgroundTable != null)
                this.backgroundTable.AddHighlightRule(id, new CharHighlight(c, color));
        }

        /// <summary>
        /// Removes the highlight rule with the specified identifier.
        /// </summary>
        /// <param name="id">Identifier of the rule.</param>
        public void RemoveCharInfo(string id)
        {
            if (this.backgroundTable != null)
                this.backgroundTable.RemoveHighlightRule(id);
        }

        /// <summary>
        /// Scroll the PreviewControl to the position of the Range.
        /// </summary>
        /// <param name="range">Range, which will be scrolled to.</param>
        public void ScrollToRange(Range range)
        {
            if (!scrollBarHorizontal.Visible)
                return;

            // Range bounds are in characters. Multiplying by SmallChange, the cell width, turns
            // them into scroll pixels.
            int cell1 = range.X1 * scrollBarHorizontal.SmallChange;
            int cell2 = range.X2 * scrollBarHorizontal.SmallChange;

            if ((cell1 > scrollBarHorizontal.Value + scrollBarHorizontal.LargeChange) ||
                (cell2 > scrollBarHorizontal.Value + scrollBarHorizontal.LargeChange))
            {
                // When the vertical scrollbar is shown it covers part of the view, so its width
                // plus 5 pixels is added.
                int gap = scrollBarVerical.Visible ? scrollBarVerical.Width + 5 : 0;

                if ((cell2 - cell1) > scrollBarHorizontal.LargeChange)
                {
                    scrollBarHorizontal.Value = cell1;
                }
                else
                {
                    // The view is aligned so the right edge of the range is just visible.
                    scrollBarHorizontal.Value = cell2 - scrollBarHorizontal.LargeChange + gap;
                }
            }
            else if (cell1 < scrollBarHorizontal.Value)
            {
                scrollBarHorizontal.Value = cell1;
            }
        }
        #endregion


        #region Events override/функция переопределения текущих событий

        /// <summary>
        /// Raises the System.Windows.Forms.Control.SizeChanged event and updates the scrollbars,
        /// paddings and backgroundTable.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // components is null before construction finishes and after disposal, so layout work
            // is skipped in both cases.
            if (this.components == null)
                return;

            this.UpdatePreviewTopMargins();
            this.panelHScroll.Height = this.scrollBarHorizontal.Height;
            this.divider.Size = new Size(this.scrollBarVerical.Width, this.scrollBarHorizontal.Height);
        }

        /// <summary>
        /// Raises the Resize event and adjust scrollbar position.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (!this.IsHandleCreated)
                return;

            // The old view sizes are saved before AdjustScrollBars replaces them, so the growth of
            // the window can be measured.
            int _hsLargeChange = scrollBarHorizontal.LargeChange;
            int _vsLargeChange = scrollBarVerical.LargeChange;

            this.AdjustScrollBars();

            // if the width of the window becomes bigger than the horizontal width of the screen.
            if (_hsLargeChange < this.Width && backgroundTable.GetScrollX() < 0)
            {
                // When the window grows while the view is scrolled, the view is scrolled back by
                // the growth so no empty space opens past the end.
                int overallView = this.Width - _hsLargeChange;
                if (scrollBarHorizontal.Value - overallView >= scrollBarHorizontal.Minimum)
                {
                    scrollBarHorizontal.Value -= overallView;
                }
                else
                {
                    scrollBarHorizontal.Value = 0;
                }
            }

            // if the height of the window becomes bigger than the vertical height of the screen.
            if (_vsLargeChange < this.Height && backgroundTable.GetScrollY() < 0)
            {
                int overallView = this.Height - _vsLargeChange;
                if (scrollBarVerical.Value - overallView >= scrollBarVerical.Minimum)
                {
                    scrollBarVerical.Value -= overallView;
                }
                else
                {
                    scrollBarVerical.Value = 0;
                }
            }
        }

        /// <summary>
        /// Raises the MouseWheel event to move vertical scrollbar's value.
        /// </summary>
        /// <param name="e">An System.Windows.Forms.MouseEventArgs that contains the event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (!scrollBarVerical.Visible)
                return;

            int overallView = SystemInformation.MouseWheelScrollLines;
            // A negative value means the system setting is to scroll one page at a time.
            if (overallView < 0)
            {
                // The system scrolls a whole screen at a time.
                overallView = Height / this.backgroundTable.Height;
            }

            int newScrollValue = overallView * this.backgroundTable.GetCellSize().Height;

            bool showScrollUp = this.scrollBarVerical.Value - newScrollValue >= this.scrollBarVerical.Minimum;
            bool showScrollDown = this.scrollBarVerical.Value + this.scrollBarVerical.LargeChange + newScrollValue <= this.scrollBarVerical.Maximum;
            if (e.Delta > 0)
            {
                if (showScrollUp)
                {
                    this.scrollBarVerical.Value -= newScrollValue;
                }
                else
                {
                    this.scrollBarVerical.Value = 0;
                }
            }
            else
            {
                if (showScrollDown)
                {
                    this.scrollBarVerical.Value += newScrollValue;
                }
                else
                {
                    // The Windows Forms scrollbar's largest reachable Value is Maximum -
                    // LargeChange + 1.
                    this.scrollBarVerical.Value = this.scrollBarVerical.Maximum - this.scrollBarVerical.LargeChange + 1;
                }
            }
        }

        /// <summary>
        /// Raises the Paint event to draw a border around the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Below 2 by 3 pixels there is no room to draw the border.
            if (this.ClientRectangle.Width <= 1 || this.ClientRectangle.Height <= 2)
                return;

            Pen linePen = new Pen(ServiceManager.VisualStyle.GetColor(SkinColors.OutlookBorderColor));
            int width = this.ClientRectangle.Width;
            int height = this.ClientRectangle.Height;
            e.Graphics.DrawRectangle(linePen, new Rectangle(0, 0, width, 1));
            e.Graphics.DrawRectangle(linePen, new Rectangle(0, height - 1, width, 1));
            e.Graphics.DrawRectangle(linePen, new Rectangle(0, 1, 1, height - 2));
            // The right edge is drawn height - 1 tall so it reaches the bottom border line.
            e.Graphics.DrawRectangle(linePen, new Rectangle(width - 1, 1, 1, height - 1));
        }
        #endregion


        #region Event responces

        /// <summary>
        /// Subscribes to style changes and updates the style.
        /// </summary>
        /// <param name="vsService">Manages the style of the control.</param>
        private void IVisualStyleService_OnCreate(IVisualStyleService vsService)
        {
            vsService.StyleChanged += new System.EventHandler(this.VisualStyleService_StyleChanged);
            UpdateStyle(vsService);
        }

        /// <summary>
        /// Updates the style when the visual style changed.
        /// </summary>
        private void VisualStyleService_StyleChanged(object sender, EventArgs e)
        {
            UpdateStyle((IVisualStyleService)sender);
        }

        private void IVisualStyleService_OnCleanUp(IVisualStyleService vsService)
        {
            vsService.StyleChanged -= this.VisualStyleService_StyleChanged;
        }

        /// <summary>
        /// Redraws the control when the range position changed.
        /// </summary>
        private void Range_RangePositionChanged(object sender, EventArgs e)
        {
            this.InvalidateControls();
            OnRangeChanged((Range)sender);
        }

        /// <summary>
        /// Redraws the control when the range name changed.
        /// </summary>
        private void Range_RangeNameChanged(object sender, EventArgs e)
        {
            this.previewColumnsBar.Invalidate(this.previewColumnsBar.ClientRectangle);
        }

        private void Range_RangeDisposed(object sender, EventArgs e)
        {
            Range range = (Range)sender;
            // The index is taken before removal so RangeDeleted can report where the range was.
            int index = this.ranges.IndexOf(range);

            this.ranges.Remove(range);

            // The gap left by the removed range is filled again from the adjacent markers.
            this.AddAutomateRanges();

            if (this.SelectedRange == range)
                this.SelectedRange = null;
            else
                this.InvalidateControls();

            OnRangeDeleted(range, index);
        }

        /// <summary>
        /// Calls the method to signal that the VScrollBar changed position.
        /// </summary>
        private void vScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            this.backgroundTable.SetScrollY(-this.scrollBarVerical.Value);
        }

        /// <summary>
        /// Calls the method to signal that the HScrollBar changed position.
        /// </summary>
        private void hScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            // The ruler's offset is copied to the header and the grid so all three scroll
            // together.
            this.previewRuler.ScrollX = -this.scrollBarHorizontal.Value;
            this.previewColumnsBar.ScrollX = previewRuler.ScrollX;
            this.backgroundTable.SetScrollX(previewRuler.ScrollX);
        }

        private void PreviewControl_MouseUp(object sender, MouseEventArgs e)
        {
            PreviewControl_MouseUp();
        }

        /// <summary>
        /// Calls the method to catch the MouseDown event and sets the markers.
        /// </summary>
        private void PreviewControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            this.Focus();

            if (this.readOnly)
                return;

            int overallView = this.backgroundTable.GetCellSize().Width;
            // Removes the scroll offset, rounded down to whole cells, so mouse X is measured in
            // text coordinates. With ScrollX = -95 and a 9-pixel cell, 95 / 9 * 9 = 90 is added to
            // e.X. The same conversion appears in the move and double-click handlers and must stay
            // identical in all three.
            int vScrollValue = -this.backgroundTable.GetScrollX() / overallView * overallView;

            PreviewControl_MouseClick(sender != previewRuler, e.X + vScrollValue);
        }

        /// <summary>
        /// Captures a mouse-move event and updates the PreviewControl.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event data.</param>
        private void PreviewControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.readOnly)
                return;

            int overallView = this.backgroundTable.GetCellSize().Width;
            int vScrollValue = -this.backgroundTable.GetScrollX() / overallView * overallView;

            PreviewControl_MouseMove(sender, e.X + vScrollValue, e.Button);
        }

        /// <summary>
        /// Catches the MouseDoubleClick event and adds a marker.
        /// </summary>
        private void PreviewControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.readOnly)
                return;

            int overallView = this.backgroundTable.GetCellSize().Width;
            int vScrollValue = -this.backgroundTable.GetScrollX() / overallView * overallView;

            AddMarkerInMousePos(e.X + vScrollValue);
        }

        /// <summary>
        /// Changes the position of the marker without intersecting other markers.
        /// </summary>
        private void Mark_MarkerPositionChanging(object sender, MarkerPositionChangingEventArgs e)
        {
            int index = this.markers.IndexOf((Marker)sender);
            // A marker may not reach or cross its neighbours. When a move would do so, the marker
            // is clamped one cell inside the neighbour and the move is cancelled. This keeps every
            // range at least one character wide and keeps the marker list in sorted order.
            bool cancelEvent = (index < this.markers.Count - 1) && !(e.NewPosition < this.markers[index + 1].Position);
            bool cancelEvent1 = (index > 0) && !(e.NewPosition > this.markers[index - 1].Position);

            if (cancelEvent)
                this.markers[index].Position = this.markers[index + 1].Position - 1;

            if (cancelEvent1)
                this.markers[index].Position = this.markers[index - 1].Position + 1;
            // Cancel tells the marker to ignore the requested position. The clamped position
            // assigned above is set on the marker directly from inside its own changing handler.
            e.Cancel = (cancelEvent | cancelEvent1);
        }

        /// <summary>
        /// Signals that the selected marker changed.
        /// </summary>
        private void Marker_MarkerSelectedChanged(object sender, EventArgs e)
        {
            this.backgroundTable.Invalidate(this.backgroundTable.ClientRectangle);
        }
        #endregion


        #region Additional functions
        /// <summary>
        /// Creates a new range based on the table and border markers.
        /// </summary>
        /// <param name="x1">Left border marker.</param>
        /// <param name="x2">Right border marker.</param>
        /// <returns>Returns a new range.</returns>
        private Range GetNewRange(Marker x1, Marker x2)
        {
            Range newRange = new Range(x1, x2);
            newRange.RangePositionChanged += new EventHandler(Range_RangePositionChanged);
            newRange.RangeNameChanged += new EventHandler(Range_RangeNameChanged);
            newRange.RangeDisposed += new EventHandler(Range_RangeDisposed);
            return newRange;
        }

        /// <summary>
        /// Signals that the SelectedRange changed.
        /// </summary>
        private void OnSelectedRangeChanged()
        {
            if (this.SelectedRangeChanged != null)
                this.SelectedRangeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Signals that the range changed.
        /// </summary>
        private void OnRangeChanged(Range range)
        {
            if (this.RangeChanged != null)
                this.RangeChanged(this, new RangeChangedEventArgs(range, this.ranges.IndexOf(range)));
        }

        /// <summary>
        /// Signals that the range deleted.
        /// </summary>
        private void OnRangeDeleted(Range range, int index)
        {
            if (this.RangeDeleted != null)
                this.RangeDeleted(this, new RangeChangedEventArgs(range, index));
        }

        /// <summary>
        /// Redraws the text area, the column header and the ruler.
        /// </summary>
        private void InvalidateControls()
        {
            this.backgroundTable.Invalidate(this.backgroundTable.ClientRectangle);
            this.previewColumnsBar.Invalidate(this.previewColumnsBar.ClientRectangle);
            this.previewRuler.Invalidate(this.previewRuler.ClientRectangle);
        }

        /// <summary>
        /// Adjusts scroll bar.
        /// </summary>
        private void AdjustScrollBars()
        {
            // Layout can report negative sizes while the control is being created or minimized.
            if (this.Height < 0 || this.Width < 0)
                return;

            int horizontalDisplacement = this.backgroundTable.GetTextWidth();
            int verticalDisplacement = this.backgroundTable.GetTextHeight() + this.backgroundTable.GetContentTop();

            bool needHcroll = horizontalDisplacement > this.Width;
            // The horizontal scrollbar takes height away from the view, so it can make the
            // vertical one necessary as well.
            bool needVscroll = (verticalDisplacement + (needHcroll ? this.scrollBarHorizontal.Height : 0)) > this.Height;

            if (needVscroll)
            {
                if (scrollBarVerical.LargeChange != this.Height ||
                    scrollBarVerical.Maximum != verticalDisplacement)
                {
                    // One extra cell of slack lets the last line scroll fully into view.
                    scrollBarVerical.Maximum = verticalDisplacement + this.backgroundTable.GetCellSize().Height;
                    scrollBarVerical.LargeChange = this.Height;
                    scrollBarVerical.SmallChange = this.backgroundTable.GetCellSize().Height;

                    if (needHcroll)
                        scrollBarVerical.Maximum += this.scrollBarHorizontal.Height;
                }

                this.scrollBarVerical.Show();
                this.divider.Show();
            }
            else
            {
                this.scrollBarVerical.Hide();
                this.divider.Hide();
            }

            if (needHcroll)
            {
                if (scrollBarHorizontal.LargeChange != this.Width ||
                    scrollBarHorizontal.Maximum != horizontalDisplacement)
                {
                    // Two extra cells of slack let a marker be placed or dragged just past the
                    // longest line.
                    scrollBarHorizontal.Maximum = horizontalDisplacement + 2 * this.backgroundTable.GetCellSize().Width;
                    scrollBarHorizontal.LargeChange = this.Width;
                    scrollBarHorizontal.SmallChange = this.backgroundTable.GetCellSize().Width;

                    if (needVscroll)
                        scrollBarHorizontal.Maximum += this.scrollBarVerical.Width;
                }

                this.panelHScroll.Show();
            }
            else
            {
                this.panelHScroll.Hide();
            }
        }

        /// <summary>
        /// Updates the style, color and backgroundTable.
        /// </summary>
        /// <param name="service">Manages the style of the control.</param>
        private void UpdateStyle(IVisualStyleService service)
        {
            this.backgroundTable.SetSelectionColor(rangeColorConst);

            // The skin colors are used only when DevExpress skins are active. Otherwise the system
            // colors are used.
            if (UserLookAndFeel.Default.Style == LookAndFeelStyle.Skin)
            {
                this.BackColor = service.GetColor(SkinColors.ToolWindowCaption);
                this.backgroundTable.ForeColor = service.GetColor(SkinColors.ToolWindowCaptionText);
                this.backgroundTable.SetMarkerColor(service.GetColor(SkinColors.ToolWindowCaptionText));
                this.backgroundTable.SetSkipHatchColor(service.IsDark ? Color.WhiteSmoke : Color.Tomato);
                this.divider.BackColor = service.GetColor(SkinColors.ToolWindowNavBarCaption);
            }
            else
            {
                this.BackColor = SystemColors.Window;
                this.backgroundTable.ForeColor = SystemColors.WindowText;
                this.backgroundTable.SetMarkerColor(ForeColor);
                this.divider.BackColor = SystemColors.Control;
            }
        }
        #endregion

        #region InitializeComponent
        private void InitializeComponent()
        {
            previewRuler = new Ruler(this);
            tooltipController = new DevExpress.Utils.ToolTipController();
            previewColumnsBar = new ColumnHeader(this);
            backgroundTable = new TextPreviewGrid(this);
            scrollBarHorizontal = new DevExpress.XtraEditors.HScrollBar();
            this.scrollBarVerical = new DevExpress.XtraEditors.VScrollBar();
            this.divider = new System.Windows.Forms.Control();
            this.panelHScroll = new DevExpress.XtraEditors.PanelControl();

            this.SuspendLayout();
            this.panelHScroll.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelHScroll.Controls.Add(scrollBarHorizontal);
            this.panelHScroll.Controls.Add(this.divider);
            this.panelHScroll.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHScroll.Name = "panelHScroll";
            this.panelHScroll.TabIndex = 0;
            this.scrollBarHorizontal.LargeChange = 240;
            this.scrollBarHorizontal.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.scrollBarHorizontal.Maximum = 493;
            this.scrollBarHorizontal.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
            this.scrollBarVerical.LargeChange = 240;
            this.scrollBarVerical.Dock = System.Windows.Forms.DockStyle.Right;
            this.scrollBarVerical.Maximum = 549;
            this.scrollBarVerical.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
            this.divider.Dock = System.Windows.Forms.DockStyle.Right;
            this.backgroundTable.ForeColor = SystemColors.ControlDark;
            this.backgroundTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundTable.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseDown);
            this.backgroundTable.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseUp);
            this.backgroundTable.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseMove);
            this.backgroundTable.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseDoubleClick);
            this.previewRuler.Dock = System.Windows.Forms.DockStyle.Top;
            this.previewRuler.Location = new System.Drawing.Point(0, 0);
            this.previewRuler.Size = new System.Drawing.Size(200, 24);
            this.previewRuler.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseDown);
            this.previewRuler.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseUp);
            this.previewRuler.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseMove);
            this.previewRuler.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseDoubleClick);
            this.previewColumnsBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.previewColumnsBar.Location = new System.Drawing.Point(0, 24);
            this.previewColumnsBar.Size = new System.Drawing.Size(10, 18);
            this.previewColumnsBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseDown);
            this.previewColumnsBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseUp);
            this.previewColumnsBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseMove);
            this.previewColumnsBar.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PreviewControl_MouseDoubleClick);

            this.Controls.Add(previewColumnsBar);
            this.Controls.Add(previewRuler);
            this.Controls.Add(backgroundTable);
            this.Controls.Add(scrollBarVerical);
            this.Controls.Add(panelHScroll);
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "TextPreviewControl";
            this.Size = new System.Drawing.Size(432, 241);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
