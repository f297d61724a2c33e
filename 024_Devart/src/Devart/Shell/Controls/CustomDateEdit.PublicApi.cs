using System;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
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

namespace Devart.Shell.Controls
{
  /// <summary>
  /// A class that represents a control for editing and displaying datetime values.
  /// </summary>
  [Obsolete]
  public class CustomDateEdit : DateEdit
  {
    /// <inheritdoc/>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.CustomDateInfo; }
    }

    /// <inheritdoc/>
    protected override PopupBaseForm CreatePopupForm()
    {
      return new PopupCustomDateEditForm(this);
    }

    /// <inheritdoc/>
    protected override bool AllowPopupTabOut
    {
      get { return false; }
    }
  }

  /// <summary>
  /// A class that represents a popup datetime editor form that is used in the CustomDataEdit class.
  /// </summary>
  [Obsolete]
  public class PopupCustomDateEditForm : PopupDateEditForm
  {
    /// <summary>
    /// Initializes a new instance of the PopupCustomDateEditForm class with the specified owner edit control.
    /// </summary>
    /// <param name="ownerEdit">A datetime editor control to which this editor is binded.</param>
    public PopupCustomDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
    {
    }

    /// <inheritdoc/>
    public override object ResultValue
    {
      get
      {
        // When the popup returns nothing, the calendar's date is used instead.
        object aResultValue = MiscUtils.IsNull(base.ResultValue) ? Calendar.DateTime : base.ResultValue;
        if (!(aResultValue is DateTime))
          return aResultValue;
        // The time part is dropped, so the result is always midnight of the chosen day.
        return ((DateTime)(aResultValue)).Date;
      }
    }

    /// <inheritdoc/>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Tab moves focus between controls inside the popup, Shift+Tab backwards, instead of closing
      // the popup; AllowPopupTabOut is false for the same reason.
      if (msg.Msg == Constants.WM_KEYDOWN && keyData == Keys.Tab)
      {
        SelectNextControl(ActiveControl, (Control.ModifierKeys & Keys.Shift) == 0, false, true, true);
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <inheritdoc/>
    protected override bool ProcessKeyPreview(ref Message m)
    {
      TextBoxBase txtBoxBase = Control.FromHandle(m.HWnd) as TextBoxBase;
      if (txtBoxBase != null)
      {
        // Keys aimed at a text box inside the popup skip the form's key preview and go straight to
        // that box.
        return false;
      }
      return base.ProcessKeyPreview(ref m);
    }
  }
}
