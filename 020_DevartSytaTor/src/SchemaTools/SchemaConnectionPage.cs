/*
 * Ties the connection page to a SchemaWizard: the file name, connection, database, encoding and
 * the custom database list are all read from and written to that wizard. Files are picked with an
 * open dialog filtered to SQL files. The page also records whether the current file name came from
 * a confirmed browse dialog rather than from typing.
 */
#region Using Directives

using System.Text;
using Devart.Shell.Common.Utils;
using System.Collections;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.Shell.Wizards;

#endregion
namespace Devart.SytaTor.SchemaTools
{
  /// <summary>
  /// Schema wizard page for selecting a file and connection options.
  /// </summary>
  public abstract class SchemaConnectionPage : ConnectionPage
  {
    /// <summary>
    /// True only after a confirmed browse dialog; any later change to the file name clears it.
    /// </summary>
    private bool isWindowsCheckFile;
    protected bool nameChanged;
    protected bool autoChanging;
    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public SchemaConnectionPage(IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
    }

    protected bool IsWindowsCheckFile
    {
      get
      {
        return isWindowsCheckFile;
      }
    }

    protected override FileDialog FileDialog
    {
      get
      {
        // A new dialog is created on every access, so settings made on it do not carry over
        // between browses.
        var result = new OpenFileDialog();
        result.Filter = DbStringsRes.SqlFileFilter;
        return result;
      }
    }

    protected override string DatabaseName
    {
      get
      {
        return ((SchemaWizard) Wizard).DatabaseName;
      }
      set
      {
        ((SchemaWizard) Wizard).DatabaseName = value;
      }
    }

    protected override string ConnectionName
    {
      get
      {
        return ((SchemaWizard) Wizard).ConnectionName;
      }
      set
      {
        ((SchemaWizard) Wizard).ConnectionName = value;
      }
    }

    protected override Encoding FileEncoding
    {
      get
      {
        return ((SchemaWizard) Wizard).FileEncoding;
      }
      set
      {
        ((SchemaWizard) Wizard).FileEncoding = value;
      }
    }

    protected override bool CustomDatabases
    {
      get
      {
        return ((SchemaWizard)Wizard).CustomDatabases;
      }
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      if (!reload)
        return;

      // Whether a database can be chosen is left to the wizard, which replaces the base class's
      // plain disable.
      DatabaseControl.Enabled = ((SchemaWizard)Wizard).AllowDatabaseSelection;

      CanContinue = false;
      string fileName = ((SchemaWizard)Wizard).FileName;
      // With no stored file name, the documents folder is the start folder; otherwise the stored
      // file name is used.
      initialDirectory = string.IsNullOrEmpty(fileName)
                           ? RegUtils.GetApplicationDocumentsDirectory(true)
                           : fileName;
      // This assignment raises TextChanged, so the encoding is detected again for an existing
      // file.
      edFileName.Text = fileName;

    }

    protected override void OnFileNameChanged()
    {
      isWindowsCheckFile = false;
      base.OnFileNameChanged();
    }

    protected override DialogResult OnBrowse()
    {
      autoChanging = true;
      // The base method sets the file name text, and that clears isWindowsCheckFile through
      // OnFileNameChanged. The flag must therefore be set after this call, not before it.
      DialogResult result = base.OnBrowse();
      if (result == DialogResult.OK)
        isWindowsCheckFile = true;
      autoChanging = false;
      return result;
    }

    public override void SaveState()
    {
      base.SaveState();
      // After the base save, the connection, file name and database are written to the wizard
      // straight from the controls.
      SchemaWizard wizard = Wizard as SchemaWizard;
      wizard.ConnectionName = ConnectionControl.Text;
      wizard.FileName = edFileName.Text;
      wizard.DatabaseName = DatabaseControl.Text;
 
    }

    protected override ICollection GetCustomDatabases(bool force)
    {
        // The force flag is passed through unchanged to the wizard's database lookup.
        return ((SchemaWizard)Wizard).GetDatabases(force);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
        // 
        // SchemaConnectionPage
        // 
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "SchemaConnectionPage";
      this.Size = new System.Drawing.Size(488, 344);
        this.ResumeLayout(false);
    }
  }
}
