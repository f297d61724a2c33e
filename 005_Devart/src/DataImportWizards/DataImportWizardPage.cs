/*
 * Hosts a single mapping control that is picked from the import's file format and text options,
 * and keeps one instance per control type. A full reload clears the page, adds the picked control,
 * refreshes the wizard's mapping options and loads the control's state. If that fails, the error
 * is reported and the next visit reloads again. A partial reload only refreshes key flags.
 */
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Wizards;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataImportWizards
{
  internal class DataImportWizardPage : WizardPage
  {
    private DataImportWizard2 wizard;
    /// <summary>
    /// Keyed by control type, so switching between text and column mapping reuses an existing
    /// instance instead of creating a new one.
    /// </summary>
    private Dictionary<Type, DataImportMappingControl> mappingControls = new Dictionary<Type, DataImportMappingControl>();
    public DataImportWizardPage(IWizard wizard)
      : base(wizard)
    {
      this.wizard = (DataImportWizard2)wizard;
    }
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Cached controls not currently in Controls are not disposed by the base call, so every
      // cached one is disposed here.
      if (mappingControls != null)
      {
        foreach (KeyValuePair<Type, DataImportMappingControl> e in mappingControls)
        {
          if (e.Value != null)
          {
            e.Value.Dispose();
          }
        }
        mappingControls = null;
      }
    }
    public override string HelpKeyword
    {
      get
      {
        if (GetMappingControl() is ColumnMappingControl)
        {
          return DbHelpKeywords.DataImportMappingPage;
        }
        return base.HelpKeyword;
      }
    }
    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      if (reload)
      {
        Enabled = true;
        // Removes the previously hosted control, which stays in the cache.
        Controls.Clear();
        Control child = GetMappingControl();
        Controls.Add(child);
        _ = (DataImportOptions)wizard.DataImport.Options;
        try
        {
          wizard.RefreshMappingOptions();
          GetMappingControl().LoadState();
        }
        catch (Exception ex)
        {
          ServiceManager.HandleException(this, ex);
          // Makes the next visit take the full reload path again.
          base.NextTimeReload();
        }
      }
      else
      {
        GetMappingControl().RefreshKeyFlags();
      }
    }
    public override void SaveState()
    {
      base.SaveState();
      GetMappingControl().SaveState();
    }

    private DataImportMappingControl GetMappingControl()
    {
      Type key = GetMappingControlType();
      if (!mappingControls.ContainsKey(key))
      {
        mappingControls.Add(key, CreateMappingControl(key));
      }
      return mappingControls[key];
    }
    private Type GetMappingControlType()
    {
      // For example, a Csv import with non-Delimiter splitting gets TextMappingPage, while
      // Delimiter or a non-text format gets ColumnMappingControl.
      if ((wizard.DataImport.Format == FileFormats.Text) || (wizard.DataImport.Format == FileFormats.Csv))
      {
        if ((wizard.DataImport.Options as TextImportOptions).ColumnSplittingType != TextImportColumnSplitting.Delimiter)
        {
          return typeof(TextMappingPage);
        }
        return typeof(ColumnMappingControl);
      }
      return typeof(ColumnMappingControl);
    }
    private DataImportMappingControl CreateMappingControl(Type controlType)
    {
      DataImportMappingControl c = null;
      // Any type other than ColumnMappingControl produces a TextMappingPage.
      if (controlType == typeof(ColumnMappingControl))
      {
        c = new ColumnMappingControl(wizard);
      }
      else
      {
        c = new TextMappingPage(wizard);
      }
      // Fills the page, since it is the page's only child.
      c.Dock = DockStyle.Fill;
      return c;
    }
  }
}
