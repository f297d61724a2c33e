using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>A message type of Service Broker and how its bodies are validated.</summary>
  public class SqlMessageType : SqlDbObject
  {
    public SqlMessageType(string name, string database) : base("MessageType", name, database, null)
    {
    }

    /// <summary>NONE, EMPTY, WELL_FORMED_XML or VALID_XML (against the schema collection).</summary>
    public string Validation { get; set; } = "NONE";

    public string XmlSchemaCollectionSchemaName { get; set; }

    public string XmlSchemaCollectionName { get; set; }

    protected override string Keyword => "MESSAGE TYPE";

    protected override string CreateClauses => Authorization + " VALIDATION = " + Validation +
      (string.IsNullOrEmpty(XmlSchemaCollectionName) ? string.Empty : " WITH SCHEMA COLLECTION " + SqlTable.Names.Build(Quote(XmlSchemaCollectionSchemaName), Quote(XmlSchemaCollectionName)));
  }

  /// <summary>A contract: the message types a conversation may send, and by whom (INITIATOR, TARGET, ANY).</summary>
  public class SqlContract : SqlDbObject
  {
    public SqlContract(string name, string database) : base("Contract", name, database, null)
    {
    }

    public IList<KeyValuePair<string, string>> MessageTypes { get; } = new List<KeyValuePair<string, string>>();

    protected override string Keyword => "CONTRACT";

    protected override string CreateClauses => Authorization + " (" + string.Join(", ", MessageTypes.Select(m => Quote(m.Key) + " SENT BY " + m.Value)) + ")";
  }

  /// <summary>A queue: its state, retention, activation procedure and poison message handling.</summary>
  public class SqlQueue : SqlDbObject
  {
    public SqlQueue(string name, string database, string schemaName = "dbo") : base("Queue", name, database, schemaName)
    {
    }

    public bool Status { get; set; } = true;

    public bool Retention { get; set; }

    public bool ActivationStatus { get; set; }

    public string ProcedureDatabase { get; set; }

    public string ProcedureSchema { get; set; }

    public string ProcedureName { get; set; }

    public int MaxReaders { get; set; }

    /// <summary>SELF, OWNER or 'user name'.</summary>
    public string ExecuteAsClause { get; set; } = "SELF";

    public bool PoisonMessageHandling { get; set; } = true;

    public string Filegroup { get; set; }

    protected override string Keyword => "QUEUE";

    protected override string CreateClauses
    {
      get
      {
        string activation = string.IsNullOrEmpty(ProcedureName) ? string.Empty : string.Format(CultureInfo.InvariantCulture,
          ", ACTIVATION (STATUS = {0}, PROCEDURE_NAME = {1}, MAX_QUEUE_READERS = {2}, EXECUTE AS {3})", OnOff(ActivationStatus),
          SqlTable.Names.Build(Quote(ProcedureDatabase), Quote(ProcedureSchema), Quote(ProcedureName)), MaxReaders, ExecuteAsClause);
        return " WITH STATUS = " + OnOff(Status) + ", RETENTION = " + OnOff(Retention) + activation +
          ", POISON_MESSAGE_HANDLING (STATUS = " + OnOff(PoisonMessageHandling) + ")" + (string.IsNullOrEmpty(Filegroup) ? string.Empty : " ON " + Quote(Filegroup));
      }
    }
  }

  /// <summary>A service: the queue it receives on and the contracts it accepts.</summary>
  public class SqlService : SqlDbObject
  {
    public SqlService(string name, string database) : base("Service", name, database, null)
    {
    }

    public string QueueSchema { get; set; }

    public string QueueName { get; set; }

    public IList<string> Contracts { get; } = new List<string>();

    protected override string Keyword => "SERVICE";

    protected override string CreateClauses => Authorization + " ON QUEUE " + SqlTable.Names.Build(Quote(QueueSchema), Quote(QueueName)) +
      (Contracts.Count == 0 ? string.Empty : " (" + QuotedList(Contracts) + ")");
  }

  /// <summary>A route: where the messages to a service go.</summary>
  public class SqlRoute : SqlDbObject
  {
    public SqlRoute(string name, string database) : base("Route", name, database, null)
    {
    }

    public string ServiceName { get; set; }

    public string BrokerInstance { get; set; }

    /// <summary>When the route expires (the server keeps the time; LIFETIME gives seconds from the CREATE).</summary>
    public DateTime? LifeTime { get; set; }

    public string Address { get; set; }

    public string MirrorAddress { get; set; }

    public bool IsOutOfDate => LifeTime.HasValue && LifeTime.Value < DateTime.Now;

    protected override string Keyword => "ROUTE";

    protected override string CreateClauses
    {
      get
      {
        List<string> options = new List<string>();
        if (!string.IsNullOrEmpty(ServiceName))
          options.Add("SERVICE_NAME = " + Literal(ServiceName));
        if (!string.IsNullOrEmpty(BrokerInstance))
          options.Add("BROKER_INSTANCE = " + Literal(BrokerInstance));
        options.Add("ADDRESS = " + Literal(Address));
        if (!string.IsNullOrEmpty(MirrorAddress))
          options.Add("MIRROR_ADDRESS = " + Literal(MirrorAddress));
        return Authorization + " WITH " + string.Join(", ", options);
      }
    }
  }

  /// <summary>A remote service binding: the user whose certificate authenticates conversations with a remote service.</summary>
  public class SqlRemoteServiceBinding : SqlDbObject
  {
    public SqlRemoteServiceBinding(string name, string database) : base("RemoteServiceBinding", name, database, null)
    {
    }

    public string RemoteService { get; set; }

    public string CertificateOwnerName { get; set; }

    public bool Anonymous { get; set; }

    protected override string Keyword => "REMOTE SERVICE BINDING";

    protected override string CreateClauses => Authorization + " TO SERVICE " + Literal(RemoteService) + " WITH USER = " + Quote(CertificateOwnerName) +
      ", ANONYMOUS = " + OnOff(Anonymous);
  }

  /// <summary>A broker priority: the priority level of the conversations between services on a contract (null names: ANY).</summary>
  public class SqlBrokerPriority : SqlDbObject
  {
    public SqlBrokerPriority(string name, string database) : base("BrokerPriority", name, database, null)
    {
    }

    public string ContractName { get; set; }

    public string LocalServiceName { get; set; }

    public string RemoteServiceName { get; set; }

    public int PriorityLevel { get; set; } = 5;

    protected override string Keyword => "BROKER PRIORITY";

    protected override string CreateClauses => string.Format(CultureInfo.InvariantCulture,
      " FOR CONVERSATION SET (CONTRACT_NAME = {0}, LOCAL_SERVICE_NAME = {1}, REMOTE_SERVICE_NAME = {2}, PRIORITY_LEVEL = {3})",
      ContractName == null ? "ANY" : Quote(ContractName), LocalServiceName == null ? "ANY" : Quote(LocalServiceName),
      RemoteServiceName == null ? "ANY" : Literal(RemoteServiceName), PriorityLevel);
  }

  /// <summary>Where an event notification listens.</summary>
  public enum EventNotificationScope
  {
    Server,
    Database,
    Queue
  }

  /// <summary>An event notification: the events of its scope that it sends to a service.</summary>
  public class SqlEventNotification : SqlDbObject
  {
    public SqlEventNotification(string name, string database) : base("EventNotification", name, database, null)
    {
    }

    public EventNotificationScope EventNotificationScope { get; set; } = EventNotificationScope.Database;

    /// <summary>The queue of a Queue scope ([schema].[queue]).</summary>
    public string QueueName { get; set; }

    public IList<string> Events { get; } = new List<string>();

    public bool FanIn { get; set; }

    public string TargetService { get; set; }

    /// <summary>The broker instance of the target service ('current database' when null).</summary>
    public string BrokerInstanceSpecifier { get; set; }

    protected override string Keyword => "EVENT NOTIFICATION";

    private string Scope => EventNotificationScope == EventNotificationScope.Queue ? " ON QUEUE " + QueueName : " ON " + EventNotificationScope.ToString().ToUpperInvariant();

    protected override string CreateClauses => Scope + (FanIn ? " WITH FAN_IN" : string.Empty) + " FOR " + string.Join(", ", Events) +
      " TO SERVICE " + Literal(TargetService) + ", " + Literal(BrokerInstanceSpecifier ?? "current database");

    public override string GetDropText(Devart.Shell.IOptionGroup options) => base.GetDropText(options) + Scope;
  }
}
