using System;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors.Mask;
using DevExpress.Data.Mask;
using DevExpress.XtraEditors.Registrator;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Represents a control for editing and displaying the time in the EditValue property. Save control value as TimeSpan.
  /// </summary>
  public class RepositoryItemTimeSpanEdit : RepositoryItemTimeEdit
  {
    #region Constructor

    /// <inheritdoc />
    public RepositoryItemTimeSpanEdit()
      : base()
    {
    }

    #endregion

    #region Methods

    /// <inheritdoc />
    public override bool IsNeededKey(System.Windows.Forms.Keys keyData)
    {
      // Up and Down are claimed by the editor so they change the time instead of being handled by
      // the host control.
      if (keyData == Keys.Up || keyData == Keys.Down)
      {
        return true;
      }

      return base.IsNeededKey(keyData);
    }

    #endregion

    #region Override Methods

    /// <inheritdoc />
    protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
    {
      get
      {
        // The repository item and the editor return the same class info, so both are registered as
        // one editor type.
        return CustomEditInfo.TimeSpanInfo;
      }
    }

    /// <inheritdoc />
    public override string EditorTypeName
    {
      get
      {
        return "TimeSpanEdit";
      }
    }

    #endregion
  }

  /// <summary>
  /// Represents a control for editing and displaying the time in the EditValue property. Save control value as TimeSpan.
  /// </summary>
  public class TimeSpanEdit : TimeEdit
  {
    #region Constructor

    /// <inheritdoc />
    public TimeSpanEdit()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the object value that pertains to an editor.
    /// </summary>
    public override object EditValue
    {
      get
      {
        object value = base.EditValue;
        // A DateTime is returned as its time of day, e.g. a value at 14:30 gives TimeSpan
        // 14:30:00. Null and other values pass through unchanged. The setter stores whatever it is
        // given.
        return value is DateTime ? ((DateTime)value).TimeOfDay : value;
      }
      set
      {
        base.EditValue = value;
      }
    }

    #endregion

    #region Override methods

    /// <inheritdoc />
    protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
    {
      get
      {
        return CustomEditInfo.TimeSpanInfo;
      }
    }

    /// <inheritdoc />
    protected override MaskManager BaseCreateMaskManager(MaskProperties patchedMask)
    {
      // The mask uses the current culture, so the time separators follow the user's regional
      // settings.
      return new CustomMaskManager(patchedMask.EditMask, false, System.Globalization.CultureInfo.CurrentCulture, true);
    }

    #endregion
  }
}
