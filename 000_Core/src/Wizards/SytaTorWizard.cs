using System;
using Devart.Shell;
using Devart.Shell.Wizards;
using System.Collections.Generic;
using System.IO;

namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// Base of the program's database wizards: a shell wizard that works on a connection of a
  /// provider and starts from an initial object (a database object or a connection, handed in as the "InitialObject"
  /// property); the connection of the initial object is taken when none is set. It tracks its connection: when the
  /// program removes it, the wizard lets it go, unless tracking is suppressed (while the connection manager is open).
  /// </summary>
  public abstract class SytaTorWizard : Wizard
  {
    private const string InitialObjectProperty = "InitialObject";
    private const string ConnectionSupportProperty = "ConnectionSupport";

    private object initialObject;
    private int connectionTrackingSuppressed;
    private IDataConnectionService connectionService;

    protected SytaTorWizard()
    {
      connectionService = ServiceManager.GetService<IDataConnectionService>();
      if (connectionService != null)
        connectionService.ConnectionRemoving += ConnectionService_ConnectionRemoving;
    }

    protected SytaTorWizard(IIocContainer container)
      : this()
    {
      this.container = container;
    }

    private readonly IIocContainer container;

    /// <summary>The provider's container the wizard was created with, else its provider's (null when it has neither).</summary>
    public IIocContainer Container => container ?? (Provider == Guid.Empty ? null : ServiceManager.GetContainer(Provider));

    public virtual IDataConnectionSupport ConnectionSupport { get; set; }

    /// <summary>The id of the database provider the wizard works with.</summary>
    public Guid Provider { get; set; }

    public void SuppressConnectionTracking()
    {
      connectionTrackingSuppressed++;
    }

    public void ResumeConnectionTracking()
    {
      if (connectionTrackingSuppressed > 0)
        connectionTrackingSuppressed--;
    }

    private void ConnectionService_ConnectionRemoving(object sender, ConnectionsCancelEventArgs e)
    {
      IDataConnectionSupport connectionSupport = ConnectionSupport;
      if (!e.Cancel && connectionTrackingSuppressed == 0 && connectionSupport != null && e.Connections.Contains(connectionSupport.DataConnection))
        ConnectionSupport = null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && connectionService != null)
      {
        connectionService.ConnectionRemoving -= ConnectionService_ConnectionRemoving;
        connectionService = null;
      }
      base.Dispose(disposing);
    }

    protected virtual object InitialObject
    {
      get { return initialObject; }
      set
      {
        initialObject = value;
        if (ConnectionSupport == null)
          ConnectionSupport = value as IDataConnectionSupport ?? (value as IDbObject)?.ConnectionSupport;
      }
    }

    /// <summary>True when the wizard starts from one database object rather than from a whole database.</summary>
    protected bool SingleObjectSelected
    {
      get { return initialObject is IDbObject dbObject && !string.Equals(dbObject.ObjectType, "Database", StringComparison.OrdinalIgnoreCase); }
    }

    public override bool IsPropertySupported(string propertyName)
    {
      return propertyName == InitialObjectProperty || propertyName == ConnectionSupportProperty || base.IsPropertySupported(propertyName);
    }

    public override object GetProperty(string propertyName)
    {
      switch (propertyName)
      {
        case InitialObjectProperty:
          return InitialObject;
        case ConnectionSupportProperty:
          return ConnectionSupport;
        default:
          return base.GetProperty(propertyName);
      }
    }

    public override void SetProperty(string propertyName, object value)
    {
      switch (propertyName)
      {
        case InitialObjectProperty:
          InitialObject = value;
          break;
        case ConnectionSupportProperty:
          ConnectionSupport = (IDataConnectionSupport)value;
          break;
        default:
          base.SetProperty(propertyName, value);
          break;
      }
    }

    // What the data export and import wizards call on their base: copies of the objects they work on, and the check of
    // the error page's log settings.
    /// <summary>Copies of the objects, each with its own owner, so the wizard may describe and change them freely.</summary>
    protected IList<IDbObject> CloneDbObjects(IDbObject[] objects)
    {
      var clones = new List<IDbObject>(objects.Length);
      foreach (IDbObject dbObject in objects)
        clones.Add(dbObject?.CloneTo(null));
      return clones;
    }

    /// <summary>
    /// True unless the log is to be written ("WriteLog") and its file ("LogFileName") is empty or in a folder that does
    /// not exist: then the user is told, under the page's caption, and the page stays.
    /// </summary>
    protected bool CheckLogOptions(IOptionGroup options, string pageCaption)
    {
      if (options == null || !(options.GetValue("WriteLog") is bool writeLog) || !writeLog)
        return true;
      string fileName = options.GetValue("LogFileName") as string;
      string folder = string.IsNullOrWhiteSpace(fileName) ? null : Path.GetDirectoryName(Path.GetFullPath(fileName));
      if (folder != null && Directory.Exists(folder))
        return true;
      ServiceManager.Messages.ShowWarning(Window, "{0}: the log file name \"{1}\" is not valid.", pageCaption, fileName);
      return false;
    }
  }
}
