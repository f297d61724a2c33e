/*
 * Repository settings for a date editor whose edit mask, edit format and display format share one
 * pattern, which starts as the current culture's long date pattern. When FormatOptionName and
 * FormatOptionGroupName are both set, the pattern is read from the option service and applied
 * again whenever that option group changes. ConvertToProviderValue turns edited strings back into
 * DateTime values using the same pattern.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Globalization;
using System.Runtime.CompilerServices;
using Devart.Shell.Common.Utils;
using Devart.Shell.UI;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.Handler;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Handler;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTab;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraTreeList;
using System.Linq;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// A class that represents a repository item for a custom date edit.
  /// </summary>
  [Obsolete]
  public class RepositoryItemCustomDateEdit : RepositoryItemDateEdit, IProviderValueConverter
  {
    private string formatOptionName;
    private string formatOptionGroupName;
    /// <summary>
    /// Records whether OptionsChangedHandler is attached, so HandleOptionsChange attaches it at
    /// most once and detaches it only when it is attached.
    /// </summary>
    private bool isSubscribed;

    /// <summary>
    /// Initializes a new instance of the RepositoryItemCustomDateEdit class.
    /// </summary>
    public RepositoryItemCustomDateEdit() : base()
    {
      string format = GetDefaultFormat();
      EditFormat.FormatType = FormatType.DateTime;
      EditFormat.FormatString = format;
      DisplayFormat.FormatString = format;
      Mask.EditMask = format;
      Mask.UseMaskAsDisplayFormat = true;
      AllowDropDownWhenReadOnly = DefaultBoolean.False;
    }

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      // Clearing both names runs HandleOptionsChange, which detaches from OptionsChanged before
      // disposal when the option service is available.
      FormatOptionGroupName = FormatOptionName = null;
      base.Dispose(disposing);
    }

    /// <summary>
    /// A name of the editor option.
    /// </summary>
    [DefaultValue("")]
    public string FormatOptionName
    {
      get { return formatOptionName; }
      set
      {
        formatOptionName = value;
        HandleOptionsChange();
      }
    }

    /// <summary>
    /// A name of the editor option group.
    /// </summary>
    [DefaultValue("")]
    public string FormatOptionGroupName
    {
      get { return formatOptionGroupName; }
      set
      {
        formatOptionGroupName = value;
        HandleOptionsChange();
      }
    }

    /// <inheritdoc/>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.CustomDateInfo; }
    }

    /// <summary>
    /// Gets the default datetime format pattern that is used when no value is specified.
    /// </summary>
    /// <returns> A datetime format pattern string. </returns>
    protected virtual string GetDefaultFormat()
    {
      return CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern;
    }

    /// <inheritdoc/>
    protected override DateTime ConvertToDateTime(object val)
    {
      DateTime dateTime = base.ConvertToDateTime(val);
      // A non-DateTime input that the base converts to DateTime.MinValue yields today's date
      // instead; a DateTime.MinValue passed in directly is kept.
      if (!(val is DateTime) && dateTime == DateTime.MinValue)
      {
        return DateTime.Today;
      }
      return dateTime;
    }

    /// <summary>
    /// Sets the format options for the datetime editor.
    /// </summary>
    /// <param name="format">A datetime format pattern string.</param>
    public virtual void SetFormats(string format)
    {
      EditFormat.FormatString = format;
      Mask.EditMask = format;
      // The display format copies the edit format so the two stay identical, and
      // OnPropertiesChanged then reports the change.
      DisplayFormat.FormatString = EditFormat.FormatString;
      OnPropertiesChanged();
    }

    private void HandleOptionsChange()
    {
      // Without an option service, nothing is subscribed or loaded, and isSubscribed is left as it
      // was.
      IOptionService optionService = ServiceManager.TryGetService<IOptionService>();
      if (optionService == null)
      {
        return;
      }
      // Both names must be non-empty. The handler is attached on the first valid call and detached
      // as soon as either name becomes empty, so setting the names repeatedly never adds a second
      // handler.
      bool valid = !String.IsNullOrEmpty(FormatOptionGroupName) && !String.IsNullOrEmpty(formatOptionName);
      if (valid && !isSubscribed)
      {
        optionService.OptionsChanged += OptionsChangedHandler;
        isSubscribed = true;
      }
      else if (!valid && isSubscribed)
      {
        optionService.OptionsChanged -= OptionsChangedHandler;
        isSubscribed = false;
      }
      if (valid)
      {
        // The stored value is converted with ToString and applied at once, so the format matches
        // the option at the moment each name is set.
        SetFormats(optionService.GetValue(FormatOptionGroupName, formatOptionName).ToString());
      }
    }

    private void OptionsChangedHandler(object sender, OptionsChangedEventArgs e)
    {
      // Only changes to this item's option group are applied, and the format is read by option
      // name from the event's group.
      if (e.OptionGroupId == FormatOptionGroupName)
      {
        SetFormats(e.OptionGroup.GetValue<string>(formatOptionName));
      }
    }

    /// <inheritdoc/>
    public virtual object ConvertToProviderValue(object clrValue)
    {
      // Null-like values and DateTime values pass through unchanged; any other non-string type
      // throws NotSupportedException.
      if (MiscUtils.IsNull(clrValue) || clrValue is DateTime)
        return clrValue;

      string strVal = clrValue as string;
      if (strVal == null)
        throw new NotSupportedException(String.Format("Conversion from {0} is not supported", clrValue.GetType().ToString()));

      DateTime result;
      // The string is parsed first with the current edit format. If that fails, DateTime.Parse
      // tries the culture's general formats and throws when it also fails.
      if (!DateTime.TryParseExact(strVal, EditFormat.FormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
        result = DateTime.Parse(strVal);

      return result;
    }
  }
}
