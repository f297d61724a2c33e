/*
 * Shows a column-mapping editor on an import wizard page, choosing the editor kind from the import
 * file format and splitting options. One editor per kind is created on first use and cached, so
 * switching formats back and forth reuses the same control. On reload the page puts the current
 * editor in place, checks the target mapping and loads the editor's state. A failure there is
 * reported and the page is marked to reload next time. Saving goes to the current editor, and
 * disposal releases every cached editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Wizards;

namespace Devart.SytaTor.Wizards
{
  internal class DataImportMappingPage : WizardPage
  {
    private Container components;
    private DataImportWizard importWizard;
    /// <summary>
    /// Keyed by editor type, so each kind of editor is built at most once per page.
    /// </summary>
    private Dictionary<Type, DataImportMappingControl> mappingControls = new Dictionary<Type, DataImportMappingControl>();

    public DataImportMappingPage(Devart.Shell.IWizard wizard)
      : base(wizard)
    {
      importWizard = (DataImportWizard) wizard;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (mappingControls != null)
      {
        foreach (KeyValuePair<Type, DataImportMappingControl> mappingControl in mappingControls)
        {
          if (mappingControl.Value != null)
            ((Component) mappingControl.Value).Dispose();
        }
        // A second Dispose call finds null here and skips the loop.
        mappingControls = (Dictionary<Type, DataImportMappingControl>) null;
      }
    }

    public override string HelpKeyword
    {
      get
      {
        if (this.MappingControl is DataImportGridMappingControl)
          return DbHelpKeywords.DataImportMappingPage;
        return base.HelpKeyword;
      }
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      // A reload rebuilds the page, since the editor kind may have changed; otherwise only the
      // editor's keys are refreshed.
      if (reload)
      {
        ((Control) this).Enabled = true;
        ((Control) this).Controls.Clear();
        ((Control) this).Controls.Add((Control) this.MappingControl);
        DataImportOptions options = (DataImportOptions) this.importWizard.DataImport.Options;
        try
        {
          // Validation runs before LoadState, so the editor loads only against a mapping that
          // passed the check.
          this.importWizard.ValidateTargetMapping();
          this.MappingControl.LoadState();
        }
        catch (Exception ex)
        {
          ServiceManager.HandleException((object) this, ex);
          ((WizardPage) this).NextTimeReload();
        }
      }
      else
        this.MappingControl.UpdateKeys();
    }

    public override void SaveState()
    {
      base.SaveState();
      this.MappingControl.SaveState();
    }

    private DataImportMappingControl MappingControl
    {
      get
      {
        Type key = this.GetMappingControlType();
        // The type is worked out again on every access, so the result follows the wizard's current
        // format and options.
        if (!this.mappingControls.ContainsKey(key))
          this.mappingControls.Add(key, this.CreateMappingControl(key));
        return this.mappingControls[key];
      }
    }

    private Type GetMappingControlType()
    {
      // Example: a fixed-width text file gets the text editor, a delimited Excel file the grid
      // editor, and any other format the grid editor.
      if (this.importWizard.DataImport.Format != FileFormats.Text && this.importWizard.DataImport.Format != FileFormats.Excel)
        return typeof (DataImportGridMappingControl);
      if ((this.importWizard.DataImport.Options as TextImportOptions).ColumnSplittingType != ColumnSplittingType.Delimited)
        return typeof (DataImportTextMappingControl);
      return typeof (DataImportGridMappingControl);
    }

    private DataImportMappingControl CreateMappingControl(Type mappingControlType)
    {
      DataImportMappingControl mappingControl = (DataImportMappingControl) null;
      if (mappingControlType == typeof (DataImportGridMappingControl))
        mappingControl = (DataImportMappingControl) new DataImportGridMappingControl(this.importWizard);
      else
        mappingControl = (DataImportMappingControl) new DataImportTextMappingControl(this.importWizard);
      mappingControl.Dock = DockStyle.Fill;
      return mappingControl;
    }

    private void InitializeComponent()
    {
      components = new Container();
    }
  }
}
