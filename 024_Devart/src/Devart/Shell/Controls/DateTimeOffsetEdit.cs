/*
 * Extends a DevExpress date editor so that it edits DateTimeOffset values. The repository item
 * shows a DateTimeOffset as its clock time followed by its "%K" offset. The editor opens a popup
 * that adds an offset box and a "+"/"-" sign button beneath the base date and time controls. When
 * the popup closes, ResultValue joins the chosen date with the signed offset through
 * DateTimeUtils.GetDateTimeOffset. The offset box is a time editor whose mask manager limits its
 * hour field to 0–14.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Data.Mask;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.ViewInfo;
using System.Globalization;

namespace Devart.Shell.Controls
{
    public class RepositoryItemDateTimeOffsetEdit : RepositoryItemDateTimeEdit
    {
        /// <summary>
        /// The editor below returns the same class info, which ties this item and
        /// DateTimeOffsetEdit together.
        /// </summary>
        protected override EditorClassInfo EditorClassInfo => CustomEditInfo.DateTimeOffsetInfo;

        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            // The representability test runs before the type test, so any value that fails it
            // shows the placeholder text whatever its type.
            if (!IsValueRepresentable(editValue))
                return ControlsSR.UnrepresentableValue;
            // The date part is shown in the value's own clock time, matching the "%K" suffix
            // offset.
            if (editValue is DateTimeOffset)
                return base.GetDisplayText(format, ((DateTimeOffset)editValue).DateTime) + " " + ((DateTimeOffset)editValue).ToString("%K");
            return base.GetDisplayText(format, editValue);
        }

        /// <summary>
        /// Follows the same rules as the overload above, without a FormatInfo.
        /// </summary>
        public override string GetDisplayText(object editValue)
        {
            if (!IsValueRepresentable(editValue))
                return ControlsSR.UnrepresentableValue;
            if (editValue is DateTimeOffset)
                return base.GetDisplayText(((DateTimeOffset)editValue).DateTime) + " " + ((DateTimeOffset)editValue).ToString("%K");
            return base.GetDisplayText(editValue);
        }

        /// <summary>
        /// Supplies a freshly constructed MaskProperties in place of the one the base item would
        /// create.
        /// </summary>
        protected override MaskProperties CreateMaskProperties()
        {
            return new MaskProperties();
        }
    }

    public class DateTimeOffsetEdit : Devart.Shell.Controls.DateTimeEdit
    {
        protected override EditorClassInfo EditorClassInfo => CustomEditInfo.DateTimeOffsetInfo;

        /// <summary>
        /// For a null or unrepresentable EditValue this returns the current local time as an
        /// offset. It returns null only when unboxing fails, for example when EditValue holds a
        /// boxed DateTime, which cannot be cast to DateTimeOffset?.
        /// </summary>
        protected internal virtual DateTimeOffset? DateTimeOffset
        {
            get
            {
                if (MiscUtils.IsNull(this.EditValue) || !((RepositoryItemDateTimeOffsetEdit)this.Properties).IsValueRepresentable(this.EditValue))
                    return new DateTimeOffset(DateTime.Now);
                try
                {
                    return (DateTimeOffset?)this.EditValue;
                }
                catch
                {
                    return null;
                }
            }
        }

        protected override PopupBaseForm CreatePopupForm()
        {
            return new PopupDateTimeOffsetEditForm(this);
        }

        /// <summary>
        /// Passes the converted value through unchanged.
        /// </summary>
        protected override object ExtractParsedValue(ConvertEditValueEventArgs e)
        {
            return e.Value;
        }
    }

    public class PopupDateTimeOffsetEditForm : PopupDateTimeEditForm
    {
        LabelControl lblOffset = new LabelControl();
        OffsetEdit edOffset = new OffsetEdit();
        /// <summary>
        /// Its caption, "+" or "-", is the only record of the offset's sign, and ResultValue reads
        /// it.
        /// </summary>
        SimpleButton btnSign = new SimpleButton();

        public PopupDateTimeOffsetEditForm(DateTimeEdit ownerEdit) : base(ownerEdit)
        {
            lblOffset.Text = ControlsSR.Offset;
            btnSign.Text = "+";
            Controls.Add(lblOffset);
            Controls.Add(edOffset);
            Controls.Add(btnSign);
        }

        protected override Size CalcFormSizeCore()
        {
            Size size = base.CalcFormSizeCore();
            // Makes room for the extra row that holds the offset label, box and sign button.
            size.Height += 27;
            return size;
        }

        /// <summary>
        /// edOffset only ever holds the offset's magnitude, and the sign lives on the button. For
        /// example, -05:30 loads as 05:30 with "-", while +03:00 loads as 03:00 with "+".
        /// </summary>
        protected override void ResetState()
        {
            base.ResetState();
            var dto = ((DateTimeOffsetEdit)OwnerEdit).DateTimeOffset;
            if (dto == null)
            {
                edOffset.EditValue = null;
                btnSign.Text = "+";
            }
            else
                if (dto.Value.Offset < TimeSpan.Zero)
            {
                edOffset.EditValue = dto.Value.Offset.Negate();
                btnSign.Text = "-";
            }
            else
            {
                edOffset.EditValue = dto.Value.Offset;
                btnSign.Text = "+";
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            lblOffset.AutoSize = true;
            // Aligns the offset box horizontally with the time editor and sets its top 3 pixels
            // above the label's top. The sign button is square and sits 21 pixels to its left.
            edOffset.Location = new Point(Calendar.Left + edTime.Left, lblOffset.Top - 3);
            edOffset.Size = edTime.Size;
            btnSign.Size = new Size(edOffset.Height, edOffset.Height);
            btnSign.Click += signClick;
            btnSign.Left = edOffset.Left - 21;
            btnSign.Top = edOffset.Top;
        }

        public override object ResultValue
        {
            get
            {
                try
                {
                    // Falls back to the calendar's date when the base result is not a DateTime.
                    DateTime value = (base.ResultValue is DateTime) ?
                        (DateTime)base.ResultValue : Calendar.DateTime;
                    // An offset box showing 05:30 with "-" yields an offset of -05:30.
                    TimeSpan offset = btnSign.Text == "+" ? edOffset.Time.TimeOfDay : edOffset.Time.TimeOfDay.Negate();
                    return DateTimeUtils.GetDateTimeOffset(value, offset);
                }
                catch (Exception)
                {
                    // Any failure, including one from GetDateTimeOffset, is reported and the
                    // previous value is returned, so the edit keeps its old value.
                    ServiceManager.HandleException(this, new MessageException(ControlsSR.EnteredValueNotSupported));
                    return OldEditValue;
                }
            }
        }

        void signClick(object sender, EventArgs e)
        {
            // Flips the sign only; the magnitude in edOffset is left as it is.
            btnSign.Text = btnSign.Text == "+" ? "-" : "+";
        }
    }

    public class OffsetEdit : DevExpress.XtraEditors.TimeEdit
    {
        public OffsetEdit() : base()
        {
            this.Properties.EditMask = "t";
            this.Properties.Mask.EditMask = "t";
            // The displayed text has trailing '0' and then trailing ':' characters stripped, so a
            // string such as "10:00" becomes "10".
            this.Properties.FormatEditValue += (s, o) => { o.Value = Convert.ToString(o.Value).TrimEnd('0').TrimEnd(':'); };
        }

        protected override MaskManager CreateMaskManager(MaskProperties mask)
        {
            // Ignores the mask argument and always uses the offset mask manager.
            return new OffsetMaskManager();
        }
    }


    public class OffsetMaskManager : DateTimeMaskManagerCore
    {
        public OffsetMaskManager()
            : base("t", false, CultureInfo.CurrentCulture, true)
        {
            // Swaps in the format info whose hour element is range-limited.
            this.fFormatInfo = new OffsetMaskFormatInfo();
        }
    }

    public class OffsetMaskFormatInfo : DateTimeMaskFormatInfo
    {
        public OffsetMaskFormatInfo()
            : base("t", CultureInfo.CurrentCulture.DateTimeFormat)
        {
            // Replaces the first parsed element of the "t" pattern with the 0–14 hour element.
            this.innerList[0] = new HoursSpanFormatElement14();
        }
    }

    public class HoursSpanFormatElement14 : DateTimeMaskFormatElement_H24
    {
        public HoursSpanFormatElement14()
            : base("H", CultureInfo.CurrentCulture.DateTimeFormat)
        {
        }

        public override DateTimeElementEditor CreateElementEditor(DateTime editedDateTime)
        {
            // Lets the hour run from 0 to 14, the largest magnitude a DateTimeOffset offset may
            // have. The fourth argument is 1 for a one-letter mask and 2 otherwise.
            return new DateTimeNumericRangeElementEditor(editedDateTime.Hour, 0, 14, this.Mask.Length == 1 ? 1 : 2, 2);
        }
    }
}
