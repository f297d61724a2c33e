/*
 * Supplies the SQL Server variant of the wizard page where objects are chosen. It shows
 * schema-bound objects with quoted schema-qualified names and other objects by bare name. It shows
 * the base page's warning label except on Azure, and recolours that label when the visual style
 * changes. The style subscription is made through the service manager and released on Dispose.
 */
using Devart;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SqlSchemaExport
{
	/// <exclude />
	/// <summary>
	/// Represents a Sql Server schema content options wizard page.
	/// </summary>
	internal class SqlExportObjectsPage : SchemaExportObjectsPage
	{
		/// <summary>
		/// Handle returned by DoWhenServiceCreated; disposing it is what releases the style
		/// subscription, so Dispose must reach it.
		/// </summary>
		private IDisposable _visualStyleService;

		public SqlExportObjectsPage(IWizard wizard)
			: base(wizard)
		{
			Initialize();
			InitializeLocalizedText();
			// One options instance is captured by the delegate and reused for every name, asking
			// for quoted object names.
			GenericOptions o = new GenericOptions(new KeyValuePair<string, object>("QuoteObjectNames", value: true));
			objectSelectControl.GetObjectNameFunc = delegate(IDbObject dbObject)
			{
				if (!SqlDbObjectUtils.IsSchemaObject(dbObject.ObjectType))
				{
					return dbObject.Name;
				}
				return ((DbObject)dbObject).GetNameWithSchema(o);
			};
			_visualStyleService = ServiceManager.DoWhenServiceCreated<IVisualStyleService>(OnVisualStyleService, OffVisualStyleService);
		}

		protected override void LoadStateInternal(bool restoreToDefaults)
		{
			base.LoadStateInternal(restoreToDefaults);
			// The warning is shown when the connected server is not SQL Azure and hidden when it
			// is; the wizard's connection support must already have server information at this
			// point.
			base.ShowWarning(!(bool)((SytaTorWizard)base.Wizard).ConnectionSupport.ServerInformation.GetProperty("IsSqlAzure"));
		}

		private void Initialize()
		{
			SuspendLayout();
			// Design-time text; InitializeLocalizedText runs right after the constructor's
			// Initialize call and replaces it with the resource string.
			lbWarning.Text = "Using the following object types in the script is limited: asymmetric key, symmetric key, certificate.";
			Name = "SqlSchemaExportObjectsPage";
			ResumeLayout();
		}

		private void InitializeLocalizedText()
		{
			lbWarning.Text = SqlSchemaExportRes.SqlSchemaExportObjectsPage_lbWarning_Text;
		}

		/// <summary>
		/// The sender is the style service itself. In dark styles the label is forced to black;
		/// otherwise it takes the skin's process-warning colour.
		/// </summary>
		private void OnStyleChanged(object sender, EventArgs e)
		{
			IVisualStyleService value = (IVisualStyleService)sender;
			if (value.IsDark)
			{
				lbWarning.ForeColor = Color.Black;
			}
			else
			{
				lbWarning.ForeColor = value.GetColor(SkinColors.Process_Warning);
			}
		}

		protected override void Dispose(bool disposing)
		{
			_visualStyleService.TryDispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The handler is called once immediately so the label gets the current style's colour
		/// without waiting for the first change event.
		/// </summary>
		private void OnVisualStyleService(IVisualStyleService service)
		{
			service.StyleChanged += OnStyleChanged;
			OnStyleChanged(service, EventArgs.Empty);
		}

		private void OffVisualStyleService(IVisualStyleService service)
		{
			service.StyleChanged -= OnStyleChanged;
		}
	}
}
