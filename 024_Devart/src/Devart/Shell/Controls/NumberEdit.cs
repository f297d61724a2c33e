/*
 * Provides a numeric text editor and its repository item, with right-aligned text and an optional
 * round-trip display for floating-point values. When given an option group and option name, the
 * item subscribes to the shared options service. It rereads the option whenever that group changes
 * and turns round-trip formatting on only when the value is "R". That flag drives both the view
 * info format and GetDisplayText.
 */
using System;
using DevExpress.Data.Mask;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Controls {
  #region Repository item
  public class RepositoryItemNumberEdit : RepositoryItemTextEdit, IProviderValueConverter {

    private bool FIsRoundTripFormat;
    private string FOptionGroupName;
    private string FFormatOptionName;
    private Type FNumberType;

    public RepositoryItemNumberEdit() : this(null, null, null, TypeCode.Empty) {
    }

    public RepositoryItemNumberEdit(string optionGroupName = null, string formatOptionName = null, Type numberType = null, TypeCode typeCode = TypeCode.Empty) {
      Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
      FOptionGroupName = optionGroupName;
      FFormatOptionName = formatOptionName;
      FNumberType = numberType;
      TypeCode = typeCode;
      // Options are attached only when both names are non-empty; attaching reads the current
      // option at once, so the flag is set from construction.
      if(!string.IsNullOrEmpty(optionGroupName) && !string.IsNullOrEmpty(formatOptionName)) {
        AttachOptions(true);
      }
    }

    public override HorzAlignment DefaultAlignment {
      get { return HorzAlignment.Far; }
    }

    public TypeCode TypeCode { get; set; }

    protected override EditorClassInfo EditorClassInfo {
      get { return CustomEditInfo.NumberEditInfo; }
    }

    protected override bool IsUseDisplayFormat {
      // Display formatting is used when there is no owning editor or its value is not null; a null
      // value in an owned editor leaves the decision to the base item.
      get { return OwnerEdit == null || !MiscUtils.IsNull(OwnerEdit.EditValue) || base.IsUseDisplayFormat; }
    }

    public override void Assign(DevExpress.XtraEditors.Repository.RepositoryItem item) {
      base.Assign(item);
      var src = (RepositoryItemNumberEdit)item;
      // Copies option names, number type and type code from the source, then re-subscribes when
      // both names are set.
      FOptionGroupName = src.FOptionGroupName;
      FFormatOptionName = src.FFormatOptionName;
      FNumberType = src.FNumberType;
      TypeCode = src.TypeCode;
      if(!string.IsNullOrEmpty(FOptionGroupName) && !string.IsNullOrEmpty(FFormatOptionName)) {
        AttachOptions(true);
      }
    }

    public override BaseEditViewInfo CreateViewInfo() {
      BaseEditViewInfo vi = base.CreateViewInfo();
      if(FIsRoundTripFormat) {
        // G17 gives enough digits for a double to parse back to the same value.
        vi.Format.FormatType = FormatType.Custom;
        vi.Format.FormatString = "G17";
      }
      return vi;
    }

    public object ConvertToProviderValue(object clrValue) {
      // Null values pass through unchanged; others go through their string form, so 1.5 becomes
      // "1.5" and is parsed by the converter for FNumberType, with NotSupportedException when no
      // such converter exists.
      if(MiscUtils.IsNull(clrValue)) return clrValue;
      var value = clrValue.ToString();
      var converter = MiscUtils.GetConverter(this.FNumberType, new Type[] { typeof(string) });
      if(converter == null) {
        throw new NotSupportedException(string.Format("Conversion from {0} is not supported", clrValue.GetType().ToString()));
      }
      return converter.ConvertFromString(value);
    }

    public override string GetDisplayText(FormatInfo format, object editValue) {
      if(MiscUtils.IsNull(editValue)) {
        return base.GetDisplayText(format, editValue);
      }
      string result;
      try {
        // Only Single and Double get custom text: with round-trip on, a double 0.1 shows as
        // 0.10000000000000001 under G17 instead of 0.1 under G, and floats use R. Any conversion
        // failure falls back to the base text.
        switch(TypeCode) {
          case TypeCode.Single:
            float floatValue = Convert.ToSingle(editValue);
            result = floatValue.ToString(FIsRoundTripFormat ? "R" : "G");
            break;
          case TypeCode.Double:
            double doubleValue = Convert.ToDouble(editValue);
            result = doubleValue.ToString(FIsRoundTripFormat ? "G17" : "G");
            break;
          default:
            result = base.GetDisplayText(format, editValue);
            break;
        }
      }
      catch {
        result = base.GetDisplayText(format, editValue);
      }
      return result;
    }

    protected override void Dispose(bool disposing) {
      // Unsubscribes from the shared options event so the disposed item no longer reacts to option
      // changes. The event holds the item, so one that is finalized was let go by options already gone.
      if(disposing)
        AttachOptions(false);
      base.Dispose(disposing);
    }

    private void AttachOptions(bool attach) {
      if(attach) {
        // Attaching expects the options service to exist, while detaching tolerates its absence.
        ServiceManager.Options.OptionsChanged += this.OnOptionsChanged;
        OnOptionsChanged();
      } else if(ServiceManager.Options != null) {
        ServiceManager.Options.OptionsChanged -= this.OnOptionsChanged;
      }
    }

    private void OnOptionsChanged(object sender, OptionsChangedEventArgs e) {
      // Any change in the matching group rereads the format option, even when another option in
      // that group changed.
      if(e.OptionGroupId == FOptionGroupName) {
        OnOptionsChanged();
      }
    }

    private void OnOptionsChanged() {
      FIsRoundTripFormat = ServiceManager.Options.GetValue(FOptionGroupName, FFormatOptionName).ToString() == "R";
      // Raising the look-and-feel change lets dependent editors pick up the new format.
      this.OnLookAndFeelChanged(this, EventArgs.Empty);
    }
  }
  #endregion

  #region Edit
  public class NumberEdit : TextEdit {

    protected override EditorClassInfo EditorClassInfo {
      // Shares the editor class info with RepositoryItemNumberEdit, so the editor and its item
      // report the same registration.
      get { return CustomEditInfo.NumberEditInfo; }
    }
  }
  #endregion
}
