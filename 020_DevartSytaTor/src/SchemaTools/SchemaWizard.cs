/*
 * Provides an abstract base for schema wizards that keeps shared state: the connection, the
 * database name, the file name and encoding, the selected objects and the error-prompt flags.
 * Setting InitialObject derives the database, and possibly the connection, once. String-keyed
 * properties are handled by IsPropertySupported, GetProperty and SetProperty. AskQuestion turns a
 * message-box button choice into an ErrorAction. CheckConnection reports a missing connection or a
 * DbException instead of throwing. Subclasses hook in through OnDatabaseChanged,
 * OnConnectionNameChanged and the final text methods that SetResultMessages reads.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public abstract class SchemaWizard : SytaTorWizard
	{
		protected string fileName;
		protected Encoding fileEncoding;
    private bool openResultFile;

    protected IDocument alreadyOpenedDoc;

    protected string databaseName = String.Empty;

    /// <summary>
    /// Set on the first InitialObject assignment so the database and connection are derived only
    /// once.
    /// </summary>
    protected bool suppressInitialObjectModification = false;

		protected bool ignoreAll = false;
		protected bool allowRetry = true;

		public string ConnectionName
		{
      get { return ConnectionSupport.DataConnection.Name; }
      set
      {
        // The lookup runs only when the name differs from the current connection. The first
        // connection with that exact name is used and OnConnectionNameChanged is raised. An
        // unknown name changes nothing and raises nothing.
        if (ConnectionSupport == null|| ConnectionSupport.DataConnection == null || value != ConnectionSupport.DataConnection.Name)
        {
          foreach (IDataConnection item in ServiceManager.GetService<IDataConnectionService>())
          {
            if (item.Name == value)
            {
              ConnectionSupport = item.ConnectionSupport;
              OnConnectionNameChanged();
              break;
            }
          }
        }
      }
		}

    public string DatabaseName
    {
      get { return databaseName; }
      set 
      {
        // OnDatabaseChanged fires only on a real change, compared with ordinal string equality.
        if(databaseName != value)
        {
          databaseName = value;
          OnDatabaseChanged();
        }      
      }
    }

		public string FileName
		{
			get { return fileName; }
			set	{ fileName = value; }
		}

    public Encoding FileEncoding
		{
      get { return fileEncoding; }
      set { fileEncoding = value; }
		}

    public virtual bool CustomDatabases
    {
			get { return false; }
    }

    /// <summary>The databases the connection page lists where the wizard has its own list (CustomDatabases).</summary>
    public virtual System.Collections.ICollection GetDatabases(bool force)
    {
      // Returns null when ConnectionSupport is null.
      return ConnectionSupport?.GetDatabaseNames(true);
    }

    /// <summary>The objects the wizard works on (the tables whose data is exported).</summary>
    protected List<IDbObject> SelectedObjects { get; } = new List<IDbObject>();

		public virtual bool AllowDatabaseSelection
		{
			get { return true; }
		}

		protected override object InitialObject
		{
			set
			{
				// The base setter runs first, because the InitialObject getter reads the value
				// back below.
				base.InitialObject = value;
				if (suppressInitialObjectModification)
					return;
				suppressInitialObjectModification = true;

				// If database selection is not allowed, the connection's current database is used
				// and the connection is kept. Otherwise the object's Owner is used when a single
				// object is selected, and its Name when not. DatabaseName is set before
				// ConnectionSupport, so OnDatabaseChanged runs while the previous connection is
				// still set.
				if (!AllowDatabaseSelection)
				{
					if (ConnectionSupport != null)
						DatabaseName = ConnectionSupport.Database;
				}
				else
				{
					IDbObject dbObject = InitialObject as IDbObject;
					// A null or non-IDbObject value throws here, after the guard flag has been
					// set, so later assignments will not retry the derivation.
					if (dbObject == null)
						throw new InvalidOperationException();

					if (SingleObjectSelected)
						DatabaseName = dbObject.Owner;
					else
						DatabaseName = dbObject.Name;

					ConnectionSupport = dbObject.ConnectionSupport;
				}
			}
		}

    protected virtual bool OpenResultFile
    {
      get { return openResultFile; }
    }

    public override bool IsPropertySupported(string propertyName)
    {
      return propertyName == "OpenResultText" || propertyName == "WizardPropertyDatabase" || base.IsPropertySupported(propertyName);
    }

    public override void SetProperty(string propertyName, object value)
    {
      // "OpenResult" must carry a bool, otherwise the cast throws. The database key goes through
      // DatabaseName, so OnDatabaseChanged can fire.
      if (propertyName == "OpenResult")
        openResultFile = (bool)value;
      else if(propertyName == "WizardPropertyDatabase")
        DatabaseName = (string)value;
      else
        base.SetProperty(propertyName, value);
    }

    public override object GetProperty(string propertyName)
    {
      if (propertyName == "OpenResultText")
        return SR.RestoreCheck_Caption;
      else if (propertyName == "OpenResult")
        return OpenResultFile;
      else
        return base.GetProperty(propertyName);
    }

    protected override void SetResultMessages()
    {
      wizardResult.Summary = GetFinalHeaderText();
      wizardResult.Description = GetFinalResultText();
    }

    protected virtual void OnDatabaseChanged() { }

    protected virtual IDocument FindDocument()
    {
      // Returns the first open SQL document whose moniker equals FileName exactly, or null if
      // there is none.
      foreach (IDocument doc in ServiceManager.Documents)
        if (doc is ISqlDocument && doc.Moniker == FileName)
          return doc;

      return null;
    }

    protected virtual string GetFinalHeaderText()
    {
      return string.Empty;
    }

    protected virtual string GetFinalResultText()
    {
      return string.Empty;
    }

		protected virtual ErrorAction AskQuestion(string exception, IDbObject dbObject, string errorMessage, bool ignoreAll, bool allowRetry)
		{
		  string[] buttons;
			// Button indices are 0 Yes, 1 No, 2 Retry, 3 Ignore All with retry, and 0 Yes, 1 No, 2
			// Ignore All without it.
			if (allowRetry)
				buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreAllErrors };
			else
        buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.IgnoreAllErrors };

			int result = ServiceManager.Messages.ShowMessage(null, errorMessage, ServiceManager.Messages.DefaultCaption, buttons, 0, 1, MessageIcon.Warning);

			if (result == 0)
				return ErrorAction.Ignore;
			if (result == 1)
				return ErrorAction.Fail;
			// Index 2 maps to Ignore All when retry is not offered and to Retry when it is. For
			// example, with allowRetry false a result of 2 returns IgnoreAll.
			if (result == 3 || !allowRetry)
				return ErrorAction.IgnoreAll;

			return ErrorAction.Retry;
		}

		protected virtual void OnConnectionNameChanged()
		{
		}

    protected virtual bool CheckConnection()
    {
      // With no connection, a warning refers the user to the manage connections item and the
      // method returns false.
      if (ConnectionSupport == null)
      {
        ServiceManager.Messages.ShowWarning(Window, ProviderSR.ErrorWizardNoConnection, DbStringsRes.ManageConnectionsItem);

        return false;
      }

      // Only DbException is caught and handled, giving false; other exceptions propagate.
      try
      {
        if (ConnectionSupport.IsOpen)
          ConnectionSupport.Ping();
        else
          ConnectionSupport.Open();

        return true;
      }
      catch (DbException ex)
      {
        ServiceManager.HandleException(this, ex);

        return false;
      }
    }
	}
}
