/*
 * Makes a DevExpress time editor whose mask follows a date-time format string. When the control is
 * created, a format containing 'f' characters sets the mask to "HH:mm:ss." plus that fractional
 * run. The pixel width of the fractional part is then measured into FractionalPartLength. Masks
 * are handled by CustomMaskManager, built from the current edit mask.
 */
using System;
using System.Drawing;
using DevExpress.Data.Mask;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using System.Globalization;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
    public class TimeEditor : TimeEdit
    {
        protected string dateTimeformat;
        /// <summary>
        /// Holds a pixel width, not a character count.
        /// </summary>
        private int _decimalSeparatorWidth;
        public TimeEditor() : base()
        {
            dateTimeformat = CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
        }

        public TimeEditor(string format)
        {
            dateTimeformat = format;
        }

        public int FractionalPartLength
        {
            get => _decimalSeparatorWidth;
            private set => _decimalSeparatorWidth = value;
        }

        /// <summary>
        /// Lets outside code feed key events through the editor's own OnKeyDown.
        /// </summary>
        public void ProcessKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }


        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Reset first so that a format without 'f' reports 0.
            FractionalPartLength = 0;
            if (!string.IsNullOrEmpty(dateTimeformat))
            {
                // For "HH:mm:ss.fff", first is 9 and last is 11, which gives the mask
                // "HH:mm:ss.fff" and measures "." plus two '9' digits, plus 1 pixel.
                var fFirstByte = dateTimeformat.IndexOf('f');
                if (fFirstByte > -1)
                {
                    var fLastByte = dateTimeformat.LastIndexOf('f');
                    Properties.EditMask = "HH:mm:ss." + dateTimeformat.Substring(fFirstByte, fLastByte - fFirstByte + 1);
                    using (var graphics = Graphics.FromHwnd(this.Handle))
                    {
                        FractionalPartLength = (int)graphics.MeasureString("." + new string('9', fLastByte - fFirstByte), this.Font).Width + 1;
                    }
                }
            }
        }

        protected override MaskManager BaseCreateMaskManager(MaskProperties patchedMask)
        {
            // Built from the current EditMask, so the mask set in OnCreateControl takes effect;
            // patchedMask is not used.
            return new CustomMaskManager(Properties.EditMask, false, CultureInfo.CurrentCulture, true);
        }
    }
}
