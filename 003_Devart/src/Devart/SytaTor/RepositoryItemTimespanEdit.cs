/*
 * A text-edit repository item for TimeSpan values, with its editor control, whose format comes
 * from the shared "DataEditor"/"TimeFormat" option and follows later changes to it. Changing
 * TimeEditFormat or PrecisionOverride rebuilds the edit mask and derives _editFormat, an escaped
 * TimeSpan format used for both display and parsing, falling back to "c" when it is invalid.
 * TimespanEdit feeds the edit mask to a custom mask manager.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using DevExpress.Data.Mask;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using FormatInfo = DevExpress.Utils.FormatInfo;

namespace Devart.SytaTor
{
	public class RepositoryItemTimespanEdit : RepositoryItemTextEdit, Shell.Controls.IProviderValueConverter
  {
		internal static readonly EditorClassInfo EditorInfo = new EditorClassInfo(
			"TimeSpanEdit",
			typeof(TimespanEdit),
			typeof(RepositoryItemTimespanEdit),
			typeof(TextEditViewInfo),
			new TextEditPainter(),
			false);

		public RepositoryItemTimespanEdit()
			: this(true)
		{
		}

		public RepositoryItemTimespanEdit(bool useMask = true)
		{
			// The setter lowercases the option and rebuilds the mask only when it differs from the
			// initial "c"; an option of "c" leaves _editFormat at "c".
			TimeEditFormat = (string) ServiceManager.Options.GetValue("DataEditor", "TimeFormat");
			ServiceManager.Options.OptionsChanged += Options_OptionsChanged;

			if (useMask)
			{
				Mask.UseMaskAsDisplayFormat = true;
				Mask.MaskType = MaskType.DateTime;
			}
		}

		private string _EditMask;
		public string EditMask
		{
			get { return _EditMask; }
			set { _EditMask = value; }
		}

		/// <summary>
		/// Gets or sets edit format.
		/// </summary>
		private string _TimeEditFormat = "c";
		public string TimeEditFormat
		{
			get { return _TimeEditFormat; }
			set
			{
				// The comparison runs before lowercasing, so "C" still counts as a change, is
				// stored as "c" and rebuilds the mask.
				if (_TimeEditFormat != value)
				{
					_TimeEditFormat = value.ToLower();
					ResetEditMask();
				}
			}
		}

		private int _PrecisionOverride = -1;
		public int PrecisionOverride
		{
			get { return _PrecisionOverride; }
			set
			{
				if (_PrecisionOverride != value)
				{
					_PrecisionOverride = value;
					ResetEditMask();
				}
			}
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);

			RepositoryItemTimespanEdit source = (RepositoryItemTimespanEdit) item;
			TimeEditFormat = source._TimeEditFormat;
			PrecisionOverride = source.PrecisionOverride;
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfo; }
		}

    private string _editFormat = "c";

    public override string GetDisplayText(DevExpress.Utils.FormatInfo format, object editValue)
    {
        if (editValue is TimeSpan)
            {
                TimeSpan time = (TimeSpan)editValue;
                // 864000000000 ticks is one day (10,000,000 ticks per second × 86,400 s); for "c"
                // and "g", shorter spans drop any d\. day field from the format.
                if ((TimeEditFormat == "c" || TimeEditFormat =="g") && Math.Abs(time.Ticks) < 864000000000L)
                    return time >= TimeSpan.Zero || _editFormat == "c"
                        ? time.ToString(_editFormat.Replace(@"d\.", ""))
                        : string.Format("-{0}", time.ToString(_editFormat.Replace(@"d\.", "")));
                return time >= TimeSpan.Zero || _editFormat == "c" ? time.ToString(_editFormat) : string.Format("-{0}", time.ToString(_editFormat));
            }
        return base.GetDisplayText(format, editValue);
		}

		protected override void Dispose(bool disposing)
		{
			ServiceManager.Options.OptionsChanged -= Options_OptionsChanged;
			base.Dispose(disposing);
		}

		private void ResetEditMask()
		{
			EditMask = DateTimeUtils.OverridePrecision(PrecisionOverride, DateTimeUtils.ExpandTimeFormat(TimeEditFormat, true));

			_editFormat = EditMask;

			// Literal characters must be escaped in custom TimeSpan formats, so "hh:mm:ss.fff"
			// becomes "hh\:mm\:ss\.fff".
			_editFormat = _editFormat.Replace(".", "\\.").Replace(":", "\\:");

			try
			{
				// Formatting TimeSpan.Zero is only a probe, so an invalid format throws
				// FormatException here rather than later during display.
				TimeSpan ts = TimeSpan.Zero;
				ts.ToString(_editFormat);
			}
			catch (FormatException)
			{
				// The field is set directly. The option write-back then makes
				// Options_OptionsChanged pass "c", which equals the field, so no second rebuild
				// follows.
				_editFormat = _TimeEditFormat = "c";
        ServiceManager.Options.SetValue("DataEditor", "TimeFormat", TimeEditFormat);
        EditMask = DateTimeUtils.OverridePrecision(PrecisionOverride, DateTimeUtils.ExpandTimeFormat(TimeEditFormat, true));
			}

				Mask.EditMask = EditMask;

			OnPropertiesChanged();

			if (OwnerEdit != null)
				RaisePropertiesChanged(EventArgs.Empty);
		}

    private void Options_OptionsChanged(object sender, OptionsChangedEventArgs e)
    {
        if (e.OptionGroupId == "DataEditor")
            TimeEditFormat = (string)ServiceManager.Options.GetValue("DataEditor", "TimeFormat");

    }

	public object ConvertToProviderValue(object clrValue)
		{
		if (clrValue is DateTime)
			return new TimeSpan(((DateTime) clrValue).Ticks);
		if (clrValue is string)
			{
			string clrString = (string)clrValue;
			// The sign is handled by hand because the custom format has none: "-01:30:00" is
			// stripped to "01:30:00", parsed and then negated.
			if (clrString.StartsWith("-"))
				{ // # 96903 is reason 
				clrString = clrString.Remove(0, 1);
				TimeSpan pt;
				if (TimeSpan.TryParseExact(clrString, _editFormat, CultureInfo.CurrentCulture, out pt))
					return -pt;
				}
			else
				{ // if
				TimeSpan pt;
				if (TimeSpan.TryParseExact(clrString, _editFormat, CultureInfo.CurrentCulture, out pt))
					return pt;
				} // if
			}
		// Input that is neither a DateTime nor a string matching _editFormat is returned
		// unchanged.
		return clrValue;
		}
	}

	public class TimespanEdit: TextEdit
	{

		protected override EditorClassInfo EditorClassInfo
		{
			get { return RepositoryItemTimespanEdit.EditorInfo; }
		}

		new public RepositoryItemTimespanEdit Properties
		{
			get { return ((RepositoryItemTimespanEdit) base.Properties); }
		}

    // Creates a custom mask manager. 
    protected override DevExpress.Data.Mask.MaskManager CreateMaskManager(DevExpress.XtraEditors.Mask.MaskProperties patchedMask)
    {
      // The manager is built from the item's current edit mask, not from patchedMask.
      return new Shell.Controls.CustomMaskManager(Properties.Mask.EditMask, false, CultureInfo.CurrentCulture, true);
    }
	}
}
