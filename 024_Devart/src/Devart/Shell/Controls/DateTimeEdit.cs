/*
 * Implements a DevExpress date editor whose values need not be DateTime: nulls, DBNull, SQL
 * nullable types, objects with a converter to DateTime, and strings that parse as dates. The
 * repository item decides whether a value can be shown, turns it into display text or a DateTime,
 * and rebuilds the mask format when a precision override is set. The editor relies on that item to
 * fill its mask box. The popup pairs the calendar with a time editor and joins the calendar's date
 * to the editor's time of day. The view info shows an error icon for every value the item rejects.
 */
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.Data.Mask;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// RepositoryItemDateTimeEdit repository item control.
  /// </summary>
  [Obsolete("Use DevExpress.XtraEditors.DateEdit instead or create custom editor")]
  public class RepositoryItemDateTimeEdit : RepositoryItemCustomDateEdit
  {
    /// <summary>
    /// -1 means no override; any other value is passed to OverridePrecision each time the formats
    /// are rebuilt.
    /// </summary>
    private int precisionOverride = -1;

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return CustomEditInfo.DateTimeInfo;
      }
    }

    public override string EditorTypeName
    {
      get
      {
        return "DateTimeEdit";
      }
    }

    /// <summary>
    /// Override precision to -1 to cancel override
    /// </summary>
    public int PrecisionOverride
    {
      get {
        return precisionOverride;
      }
      set {
        if (precisionOverride != value)
        {
          precisionOverride = value;
          // Rebuilds the formats from the current edit mask so a new precision applies at once;
          // setting the same value again does nothing.
          SetFormats(Mask.EditMask);
        }
      }
    }

    public override void SetFormats(string format)
    {
      // A one-character format is a standard specifier, so it is replaced by the current culture's
      // first pattern for it; the precision override then works on a full pattern string instead
      // of a single letter.
      if (format.Length == 1)
        format = DateTimeFormatInfo.CurrentInfo.GetAllDateTimePatterns(format[0])[0];
      
      string overridenFormat = Common.Utils.DateTimeUtils.OverridePrecision(precisionOverride, format);
      try {
        base.SetFormats(overridenFormat);
      }
      catch (Exception exception) {
        // The wrapped exception carries the input format, the override value and the overridden
        // format, so the failing combination can be seen.
        throw new FormatException(string.Format("Failed to set format: {0}, override: {1}, overridden: {2}", format, precisionOverride, overridenFormat), exception);
      }
    }

    protected override string GetDefaultFormat()
    {
      return CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
    }

    public DateTime ToDateTime(object val)
    {
      return ConvertToDateTime(val);
    }

    public virtual bool IsValueRepresentable(object val)
    {
      // Null-like values always count as representable; GetDisplayText later shows them as null or
      // NullText.
      if (IsNullValue(val)) return true;
      object voved = null;
      //composite type defined in user code
      var converter = MiscUtils.GetConverter(val.GetType(), typeof(DateTime));
      // When a converter exists, a conversion that throws ArgumentOutOfRangeException rejects the
      // value; the original value and the converted value must then both pass CanBeFormatted.
      if (converter != null)
      {
        try
        {
          voved = converter.ConvertTo(val, typeof(DateTime));
        }
        catch (ArgumentOutOfRangeException) { return false; }
      }

      if (!CanBeFormatted(val))
        return false;

      if (voved != null && !CanBeFormatted(voved))
        return false;

      return true;
    }

    public override string GetDisplayText(object editValue)
    {
      // This check comes first, so a value that fails conversion or formatting shows the
      // unrepresentable text instead of throwing.
      if (!IsValueRepresentable(editValue))
        return ControlsSR.UnrepresentableValue;

      DateTime result = DateTime.Now;
      // A plain null returns null, which DateTimeEditViewInfo replaces with the base text; other
      // null-like values return NullText.
      if (editValue == null)
        return null;
      else if (IsNullValue(editValue))
        return NullText;
      else if (editValue.GetType() != typeof(DateTime))
      {
        // workaround for Oracle timestamp based on OracleContainer structure
        if (editValue.ToString() == string.Empty)
          return string.Empty;
        // composite type defined in user code
        TypeConverter converter = MiscUtils.GetConverter(editValue.GetType(), typeof(DateTime));
        if (converter != null)
          result = (DateTime)converter.ConvertTo(editValue, typeof(DateTime));
        else
        {
          // With no converter, a string that parses as a date is formatted like a DateTime, and
          // any other string is shown unchanged.
          string str = editValue.ToString();
          if (DateTime.TryParse(str, out result))
            return base.GetDisplayText(result);
          return str;
        }
      }
      else
        result = (DateTime)editValue;
      return base.GetDisplayText(result);
    }

    protected override bool IsNullValue(object editValue)
    {
      INullable inull = editValue as INullable;
      // && binds tighter than ||, so an INullable counts as null only when its IsNull is true.
      return editValue == null || editValue == System.DBNull.Value || inull != null && inull.IsNull;
    }

    protected override DateTime ConvertToDateTime(object val)
    {
      // DateTime values, null-like values and values with empty text go straight to the base
      // conversion. Other values try a converter and then DateTime.TryParse, and fall back to the
      // base if neither works.
      if (!(val is DateTime) && !IsNullValue(val) && val.ToString() != string.Empty)
      {
        //composite type defined in user code
        TypeConverter converter = MiscUtils.GetConverter(val.GetType(), typeof(DateTime));
        if (converter != null)
        {
          try
          {
            return (DateTime)converter.ConvertTo(val, typeof(DateTime));
          }
          catch (ArgumentOutOfRangeException)
          {
            // An out-of-range conversion gives DateTime.MinValue instead of throwing.
            return DateTime.MinValue;
          }
        }
        DateTime result;
        if (DateTime.TryParse(val.ToString(), out result))
          return result;
      }
      return base.ConvertToDateTime(val);
    }

    private bool CanBeFormatted(object a)
    {
      // Only DateTime and DateTimeOffset values are probed; if their ToString throws
      // ArgumentOutOfRangeException they are unformattable. Values of every other type pass.
      if ((a is DateTime) || (DateTimeUtils.IsDateTimeOffsetSupported && DateTimeUtils.IsDateTimeOffset(a.GetType())))
      {
        try
        {
          a.ToString();
        }
        catch (ArgumentOutOfRangeException)
        {
          return false;
        }
      }
      return true;
    }
  }
  
  /// <summary>
  /// DateTimeEdit control.
  /// </summary>
  [Obsolete("Use DevExpress.XtraEditors.DateEdit instead or create custom editor")]
  public class DateTimeEdit : CustomDateEdit
  {
    protected override PopupBaseForm CreatePopupForm()
    {
      return new PopupDateTimeEditForm(this);
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return CustomEditInfo.DateTimeInfo;
      }
    }

    protected virtual bool IgnoreMask { get { return true; } }

    protected override MaskManager CreateMaskManager(MaskProperties mask)
    {
      return new CustomMaskManager(mask.EditMask, false, CultureInfo.CurrentCulture, true);
    }

    protected override void UpdateMaskBoxDisplayText()
    {
      // Handles edit values that are not DateTime but that the item accepts. The mask box gets the
      // converted DateTime, or DateTime.MinValue for null, along with the item's text; all other
      // values use the base behaviour.
      if (MaskBox != null && !(EditValue is DateTime) && 
        ((RepositoryItemDateTimeEdit)(object)Properties).IsValueRepresentable(EditValue))
      {
        object dt = MiscUtils.IsNull(EditValue) ? null 
          : (Properties as RepositoryItemDateTimeEdit).ToDateTime(EditValue);
        string dispText = Properties.GetDisplayText(dt == null ? DateTime.MinValue : EditValue);
        if (dt == null) dt = DateTime.MinValue;
        MaskBox.SetEditValue(dt, dispText, false);
      }
      else
        base.UpdateMaskBoxDisplayText();
    }
  }

  /// <summary>
  /// Popup date and time editor.
  /// </summary>
  [Obsolete("Use DevExpress.XtraEditors.DateEdit instead or create custom editor")]
  public class PopupDateTimeEditForm : PopupCustomDateEditForm
  {
    /// <summary>
    /// Sits beside the calendar; ResultValue takes its time of day in place of the time from the
    /// calendar.
    /// </summary>
    protected TimeEditor edTime;

    private void UpdateValuesFromCalendar(object s, EventArgs e)
    {
      // Copies the calendar's date and time into the time editor, then writes the combined result
      // to the owner straight away.
      edTime.EditValue = Calendar.DateTime;
      OwnerEdit.EditValue = ResultValue;
    }

    public PopupDateTimeEditForm(DateTimeEdit ownerEdit)
      : base(ownerEdit)
    {
      edTime = new TimeEditor(ownerEdit.Properties.EditFormat.FormatString);
      edTime.EditValue = ownerEdit.DateTime;
      edTime.TabStop = false;
      SuspendLayout();
      Controls.Add(edTime);
      ResumeLayout();
    }

    public override void ShowPopupForm()
    {
      // When the owner is empty, the popup opens at the current date and time.
      DateTime val = MiscUtils.IsNull(OwnerEdit.EditValue) ? DateTime.Now : OwnerEdit.DateTime;
      edTime.EditValue = val;
      base.ShowPopupForm();
      // Widens the form after base sizing by the length of the time editor's fractional part.
      Width += edTime.FractionalPartLength;
      Calendar.ResetState(OwnerEdit.EditValue, val);
      Enabled = !OwnerEdit.Properties.ReadOnly;
      UnsafeNativeMethods.SetFocus(Handle);
    }

    public override object ResultValue
    {
      get
      {
        // Uses the calendar date when the base result is null, or when the editor's time differs
        // from the owner's. For a DateTime, the time of day is removed and the editor's time is
        // added: a result at 14:30 with the editor at 09:15 becomes the same day at 09:15.
        object res = MiscUtils.IsNull(base.ResultValue) ? Calendar.DateTime : base.ResultValue;
        if (OwnerEdit.DateTime.TimeOfDay != ((DateTime)edTime.EditValue).TimeOfDay)
          res = Calendar.DateTime;
        if (res is DateTime)
        {
          DateTime r = (DateTime)res;
          r = r.Add(r.TimeOfDay.Negate());
          return r.Add(((DateTime)edTime.EditValue).TimeOfDay);
        }
        return res;
      }
    }

    protected override void UpdateControlPositionsCore()
    {
      // Only the calendar is placed and sized here; the time editor is not moved.
      Calendar.Location = this.ViewInfo.ContentRect.Location;
      Calendar.Size = Calendar.CalcBestSize();
    }
  }

  public class DateTimeEditViewInfo : DateEditViewInfo
  {
    public DateTimeEditViewInfo(RepositoryItem item)
      : base(item) { }

    public override bool ShowErrorIcon //represents the error icon
    {
      get
      {
        // The error icon appears exactly when the item reports the value as unrepresentable.
        return !((Item as RepositoryItemDateTimeEdit).IsValueRepresentable(EditValue));
      }
    }

    protected override string GetDisplayText()
    {
      string str = Item.GetDisplayText(EditValue);
      // A null from the item, which happens for a null edit value, falls back to the base text.
      if (str == null)
        return base.GetDisplayText();
      return str;
    }

    public override bool AllowAnimation
    {
      get
      {
        // Animation is turned off when there is no look-and-feel or when the Windows XP theme is
        // in use.
        if (Item.LookAndFeel == null || ActiveLookAndFeel.UseWindowsXPTheme) return false;
        return base.AllowAnimation;
      }
    }
  }
}
