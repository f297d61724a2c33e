/*
 * Lets an Object Explorer node be passed to code that expects a data connection, a tree node or a
 * describer host. Its only state is the node given to the constructor. The connection string is
 * read from that node on each call, and there is nothing to open, cache or release, so no call
 * order applies. The private raisers always pass this instance as the sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;
using Devart.SytaTor.DbObjects;
using SchemaType = Devart.SytaTor.SchemaType;

namespace Devart.SytaTor.Integration.Ssms
{
  /// <summary>
  /// Wraps an Object Explorer node as a connection whose only working member is the
  /// ConnectionString getter; every other member throws NotImplementedException, so callers may
  /// read nothing but that string.
  /// </summary>
  internal class ExplorerNodeConnection : IDataConnection, INode, IHierarchyDropSource, ICloneable, IDataConnectionSupport, IContainerObject, IDisposable, IDbObjectDescriberHost
  {

    /// <summary>
    /// Set once by the constructor and never replaced; ConnectionString reads through it on each
    /// call, so the value follows the node's current state.
    /// </summary>
    private IDbExplorerNode node;

    /// <summary>
    /// Subscribing to these field-like events works, because their default add and remove accessors
    /// do not throw, unlike the members below.
    /// </summary>
    public event EventHandler CategoryChanged;

    public event EventHandler StateChanged;

    public event EventHandler Closing;

    public event EventHandler<EventArgs> DbObjectManagerInvalidated;

    public event EventHandler<AsyncCompletedEventArgs> OpenAsyncCompleted;

    public event EventHandler<OpeningErrorEventArgs> OpeningError;

    public event EventHandler StateChange;

    /// <summary>
    /// A null node is accepted here and only fails later, when ConnectionString dereferences it.
    /// </summary>
    public ExplorerNodeConnection(IDbExplorerNode explorerNode) => node = explorerNode;

    public Guid CategoryId => throw new NotImplementedException();

    /// <summary>
    /// Returns this same instance, since the class implements IDataConnectionSupport itself;
    /// callers that reach its members still get NotImplementedException.
    /// </summary>
    public IDataConnectionSupport ConnectionSupport => this;

    /// <summary>
    /// This is separate from ConnectionString, and both of its accessors throw, so a display form
    /// of the string cannot be had from this object.
    /// </summary>
    public string DisplayConnectionString
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public bool GroupObjects
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public Guid Id => throw new NotImplementedException();

    public bool L3zU() => throw new NotImplementedException();

    /// <summary>
    /// This throws instead of returning false, so code that checks the open state before use gets
    /// an exception, not a closed answer.
    /// </summary>
    public bool IsOpen => throw new NotImplementedException();

    public bool IsValid
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public string Name
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public Guid Provider => throw new NotImplementedException();

    /// <summary>
    /// Password and security details are not exposed separately here; whatever the node holds is
    /// reachable only inside ConnectionString.
    /// </summary>
    public bool SavePassword => throw new NotImplementedException();

    public IDictionary<string, string> SecurityInfo => throw new NotImplementedException();

    public bool ShowAllObjects
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public bool SuppressConnectForm
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public void Close() => throw new NotImplementedException();

    /// <summary>
    /// Registry persistence is not supported in either direction, so this wrapper cannot take part
    /// in saving or restoring connection options.
    /// </summary>
    public void LoadOptions(Microsoft.Win32.RegistryKey key) => throw new NotImplementedException();

    /// <summary>
    /// No database connection is opened or held; the wrapper only forwards the node's connection
    /// string.
    /// </summary>
    public void Open() => throw new NotImplementedException();

    public void SaveOptions(Microsoft.Win32.RegistryKey key) => throw new NotImplementedException();

    public void UpdateCategory(Guid categoryId) => throw new NotImplementedException();

    public bool AllowSchemaTypeChanging => throw new NotImplementedException();

    public string ConnectionString
    {
      // The only live member: the connection string comes straight from the wrapped node, with no
      // caching or validation.
      get => node.ConnectionString;
      // Read-only in practice; the string belongs to the node, and assigning it throws.
      set => throw new NotImplementedException();
    }

    /// <summary>
    /// The database name is not parsed out of ConnectionString; a caller that needs it has to read
    /// the string itself.
    /// </summary>
    public string Database => throw new NotImplementedException();

    /// <summary>
    /// Unlike ConnectionSupport, which returns this instance, this property does not point back to
    /// the wrapper; both accessors throw.
    /// </summary>
    public IDataConnection DataConnection
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public IDbObjectManager DbObjectManager => throw new NotImplementedException();

    public INodeFactory DbObjectNodeFactory => throw new NotImplementedException();

    public IDataConnectionFactory Factory => throw new NotImplementedException();

    public IHierarchy Hierarchy => throw new NotImplementedException();

    public bool IsBusy => throw new NotImplementedException();

    public bool PromptForPassword => throw new NotImplementedException();

    public SchemaType SchemaType
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public IServerInformation ServerInformation => throw new NotImplementedException();

    public string ServerVersion => throw new NotImplementedException();

    /// <summary>
    /// This throws instead of reporting false, so a caller must not probe it to decide whether
    /// KillIDbConnection is available.
    /// </summary>
    public bool SupportKillIDbConnection => throw new NotImplementedException();

    /// <summary>
    /// Copies the delegate into a local before the null check, so a handler removed on another
    /// thread between the check and the call does not cause a NullReferenceException.
    /// </summary>
    private void OnClosing()
    {
      EventHandler eventHandler = Closing;
      if (eventHandler == null)
        return;
      // With no subscribers this point is never reached, so closing is silent when nobody listens.
      eventHandler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Unlike OnClosing, this invokes the event without a null check and throws
    /// NullReferenceException when nothing is subscribed.
    /// </summary>
    private void OnDbObjectManagerInvalidated() => DbObjectManagerInvalidated(this, EventArgs.Empty);

    /// <summary>
    /// Reports success: no error, not cancelled and no user state. Like the other raisers below, it
    /// throws when the event has no subscribers.
    /// </summary>
    private void OnOpenAsyncCompleted() => OpenAsyncCompleted(this, new AsyncCompletedEventArgs(null, false, null));

    /// <summary>
    /// The exception is passed on to subscribers inside OpeningErrorEventArgs, not thrown.
    /// </summary>
    private void OnOpeningError(Exception exception) => OpeningError(this, new OpeningErrorEventArgs(exception));

    private void OnStateChange() => StateChange(this, EventArgs.Empty);

    private void OnCategoryChanged() => CategoryChanged(this, EventArgs.Empty);

    private void OnStateChanged() => StateChanged(this, EventArgs.Empty);

    public void N3zo() => throw new NotImplementedException();

    public void ChangeDatabase(System.Data.IDbConnection connection, string database) => throw new NotImplementedException();

    public void ClearChildren() => throw new NotImplementedException();

    public IDbCommandExtension CloneCommand(IDbCommandExtension command) => throw new NotImplementedException();

    public void L3z9() => throw new NotImplementedException();

    public void CopyTo(IDataConnectionSupport target) => throw new NotImplementedException();

    /// <summary>
    /// As a container, this node cannot build children, so expanding it in a hierarchy ends in
    /// NotImplementedException.
    /// </summary>
    public void CreateChildren(
      System.Collections.IList children,
      IDbCommandExtension command,
      bool flag,
      SchemaType schemaType,
      IAsyncOperation operation)
    {
      throw new NotImplementedException();
    }

    public IDbCommandExtension CreateCommand(string commandText) => throw new NotImplementedException();

    public IDbDataAdapterExtension CreateDataAdapter() => throw new NotImplementedException();

    public void CreateDatabaseObject() => throw new NotImplementedException();

    public DataSet CreateDataSet() => throw new NotImplementedException();

    public IDbDataTable CreateDataTable() => throw new NotImplementedException();

    public IDbConnectionExtension CreateIDbConnection() => throw new NotImplementedException();

    public IDbObject CreateObjectByType(
      string typeName,
      bool firstFlag,
      bool secondFlag,
      bool thirdFlag,
      string name,
      params string[] types)
    {
      throw new NotImplementedException();
    }

    public void CreateSchemaObjects(
      IDataReader reader,
      string schemaName,
      System.Collections.IList objects,
      bool flag,
      IAsyncOperation operation,
      bool otherFlag,
      ITextCache textCache)
    {
      throw new NotImplementedException();
    }

    public IDbScript CreateScript(string text) => throw new NotImplementedException();

    /// <summary>
    /// As the describer host, it cannot resolve objects by name, whatever name and types are
    /// passed.
    /// </summary>
    public IDbObject DescribeDatabaseObject(string name, bool flag, params string[] types) => throw new NotImplementedException();

    /// <summary>
    /// Dispose throws as well, so a using block or any disposal path over this wrapper ends in
    /// NotImplementedException.
    /// </summary>
    public void Dispose() => throw new NotImplementedException();

    public void ExecuteNonQuery(string commandText) => throw new NotImplementedException();

    public IDbObject FindDatabase(string name, IDbCommandExtension command) => throw new NotImplementedException();

    public string[] GetDatabaseNames(bool flag) => throw new NotImplementedException();

    public string[] GetDatabaseNames(IDbCommandExtension command, bool flag) => throw new NotImplementedException();

    public string GetDefaultName() => throw new NotImplementedException();

    public object GetProperty(string name) => throw new NotImplementedException();

    public object GetProperty(string name, params object[] args) => throw new NotImplementedException();

    public System.Data.IDataReader GetSchemaInfo(
      string collectionName,
      SchemaType? schemaType,
      object[] restrictions,
      string filter,
      IDbCommandExtension command,
      IAsyncOperation operation)
    {
      throw new NotImplementedException();
    }

    public string[] GetSchemaInfoGroups(IOptionGroup options) => throw new NotImplementedException();

    public Dictionary<string, string> GetSecurityInfo() => throw new NotImplementedException();

    public void InsertChild(int index, object child) => throw new NotImplementedException();

    /// <summary>
    /// This cannot be used to classify errors from other connections, because it throws for every
    /// exception passed in.
    /// </summary>
    public bool IsFatalError(Exception exception) => throw new NotImplementedException();

    public bool IsNameAutoGenerated(string name) => throw new NotImplementedException();

    public void KillIDbConnection(System.Data.IDbConnection connection) => throw new NotImplementedException();

    /// <summary>
    /// The callback is not invoked, because the method throws before doing anything with its
    /// arguments.
    /// </summary>
    public void KillIDbConnectionAsync(
      System.Data.IDbConnection connection,
      Action<object[]> callback,
      object[] args)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The database parameter defaults to null, but the call throws whatever value is passed, so no
    /// pooled connection can be taken from here.
    /// </summary>
    public IDbConnectionExtension LockIDbConnection(string database = null) => throw new NotImplementedException();

    /// <summary>
    /// Neither this nor IsSameServer compares its argument with node.ConnectionString; any matching
    /// has to be done on the string read from ConnectionString.
    /// </summary>
    public bool LoginEquivalentTo(string connectionString) => throw new NotImplementedException();

    public bool IsSameServer(string connectionString) => throw new NotImplementedException();

    /// <summary>
    /// This throws at the call itself instead of returning a faulted task, so the exception
    /// surfaces before any await.
    /// </summary>
    public System.Threading.Tasks.Task OpenAsync(System.Threading.CancellationToken cancellationToken) => throw new NotImplementedException();

    public void OpenAsync() => throw new NotImplementedException();

    public void OpenAsyncCancel() => throw new NotImplementedException();

    public void OpenFromAsyncOperation(IAsyncOperation operation) => throw new NotImplementedException();

    public void Ping() => throw new NotImplementedException();

    public void RemoveIDbConnection(System.Data.IDbConnection connection) => throw new NotImplementedException();

    public void F3zp() => throw new NotImplementedException();

    public void a3zE(System.Data.IDbConnection connection) => throw new NotImplementedException();

    public void O3zQ(System.Data.IDbConnection connection, bool flag) => throw new NotImplementedException();

    public void UnlockIDbConnection(System.Data.IDbConnection connection, bool flag, bool otherFlag) => throw new NotImplementedException();

    public bool AllowCountChildren => throw new NotImplementedException();

    public bool AllowFilterChildren => throw new NotImplementedException();

    /// <summary>
    /// Property grids and similar views cannot show this object, because it offers no browse
    /// object.
    /// </summary>
    public object BrowseObject => throw new NotImplementedException();

    public bool CanDeleteNode => throw new NotImplementedException();

    public bool CanEditText => throw new NotImplementedException();

    /// <summary>
    /// DisplayText, Text and ToolTip all throw, so a hierarchy view cannot render this object as a
    /// visible node.
    /// </summary>
    public string DisplayText => throw new NotImplementedException();

    public string EditText
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public Font Font => throw new NotImplementedException();

    public bool HasDataObject => throw new NotImplementedException();

    public bool HasNestedHierarchy => throw new NotImplementedException();

    public bool HasReferences => throw new NotImplementedException();

    public int IconIndex => throw new NotImplementedException();

    public Image Image => throw new NotImplementedException();

    public bool IsAlwaysLeaf => throw new NotImplementedException();

    /// <summary>
    /// Both accessors throw, so tree code that expands or collapses nodes by setting this flag
    /// fails on this wrapper.
    /// </summary>
    public bool IsExpanded
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public IHierarchy NestedHierarchy => throw new NotImplementedException();

    public object NodeObject => throw new NotImplementedException();

    public int OverlayIndex => throw new NotImplementedException();

    /// <summary>
    /// The parent links cannot be read or assigned, so this object cannot be attached under another
    /// node in a hierarchy.
    /// </summary>
    public IHierarchy ParentHierarchy
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public INode ParentNode
    {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public string Text => throw new NotImplementedException();

    public string ToolTip => throw new NotImplementedException();

    public bool ConfirmDeleteNode() => throw new NotImplementedException();

    /// <summary>
    /// As a drop source it supplies no data object, so starting a drag from this node throws.
    /// </summary>
    public System.Windows.Forms.IDataObject CreateDataObject() => throw new NotImplementedException();

    /// <summary>
    /// Deleting is not supported, and CanDeleteNode and ConfirmDeleteNode throw as well, so any
    /// delete path fails at its first check.
    /// </summary>
    public void OnDelete(bool flag) => throw new NotImplementedException();

    public bool OnDoubleClick() => throw new NotImplementedException();

    /// <summary>
    /// Clone throws too, so code that copies connections cannot copy this wrapper.
    /// </summary>
    public object Clone() => throw new NotImplementedException();
  }
}
