/*
 * A wizard objects page that shows a warning about limited object types, except when the server
 * reports SQL Azure. Schema objects are listed with quoted, schema-qualified names. The warning
 * colour follows the visual style service: the constructor registers a subscription that hooks
 * StyleChanged once the service exists, and Dispose disposes that subscription, which unhooks the
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Wizards;
using Devart.Shell;

namespace SqlSchemaExport.Wizard
{
  internal class SqlObjectsWarningPage : SchemaExportObjectsPage
  {
    private IDisposable _visualStyleSubscription;

    public SqlObjectsWarningPage(IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
      // This replaces the fixed text set in InitializeComponent with the resource string, so it
      // has to run after InitializeComponent.
      ResetText();
      GenericOptions options = new GenericOptions(new[]{new KeyValuePair<string, object>("QuoteObjectNames", true)});
      objectSelectControl.GetObjectNameFunc = (dbObject => SqlDbObjectUtils.IsSchemaObject(dbObject.ObjectType)
        ? ((DbObject)dbObject).GetNameWithSchema(options)
        : dbObject.Name);
      _visualStyleSubscription = ServiceManager.DoWhenServiceCreated<IVisualStyleService>(
        OnVisualStyleServiceCreated,
        RemoveVisualStyleServiceCreatedHandler
        );
    }

    protected override void LoadStateInternal(bool isPageMoving)
    {
      base.LoadStateInternal(isPageMoving);
      ShowWarning(!((bool)((SytaTorWizard)Wizard).ConnectionSupport.ServerInformation.GetProperty("IsSqlAzure")));
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // lbWarning
      //
      lbWarning.Text = "Using the following object types in the script is limited: asymmetric key, symmetric key, certificate.";
      // 
      // SqlSchemaExportObjectsPage
      // 
      Name = "SqlSchemaExportObjectsPage";
      ResumeLayout();
    }

    private void ResetText()
    {
      lbWarning.Text = SqlSchemaExportRes.SqlSchemaExportObjectsPage_lbWarning_Text;
    }

    #region LookItAndFeel Handling

    private void LookAndFeel_StyleChanged(object sender, EventArgs e)
    {
      var service = (IVisualStyleService)sender;
      if (service.IsDark)
      {
        // Dark styles get plain black, and light styles take the skin's nav-bar link colour.
        lbWarning.ForeColor = Color.Black;        
      }
      else
      {
        lbWarning.ForeColor = service.GetColor(SkinColors.NavBarItemLink);
      }
    } 
    #endregion

    protected override void Dispose(bool inDisposing)
    {
      (_visualStyleSubscription).TryDispose();
      base.Dispose(inDisposing);
    }

    private void OnVisualStyleServiceCreated(IVisualStyleService service)
    {
      service.StyleChanged += LookAndFeel_StyleChanged;
      // Applies the current style right away, so the label is coloured before the first style
      // change.
      LookAndFeel_StyleChanged(service, EventArgs.Empty);
    }

    private void RemoveVisualStyleServiceCreatedHandler(IVisualStyleService styleService)
    {
      styleService.StyleChanged -= LookAndFeel_StyleChanged;
    }
  }
}
