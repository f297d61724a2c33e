using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
  /// <summary>An object's summary: its script, its rows and its properties, as far as they were asked for.</summary>
  public interface ISummaryInfo
  {
    string DatabaseName { get; }

    SummaryTypes SummaryType { get; }

    ISummaryProperties Properties { get; }

    DataTable Data { get; }

    string Text { get; }
  }

  /// <summary>A summary's properties: a table whose columns are given and whose rows are lists of values in that order.</summary>
  public interface ISummaryProperties
  {
    IList<SummaryPropertyColumn> Columns { get; }

    IList<IList> Values { get; }
  }

  /// <summary>A column of a summary's properties: its caption (null: none), the type of its values and its width.</summary>
  public class SummaryPropertyColumn
  {
    public SummaryPropertyColumn(string name, Type dataType)
      : this(name, dataType, 0)
    {
    }

    public SummaryPropertyColumn(string name, Type dataType, int width)
    {
      Name = name;
      DataType = dataType;
      Width = width;
    }

    public string Name { get; }

    public Type DataType { get; }

    public int Width { get; }
  }

  /// <summary>The end of a summary request: the object, its summary, the error or cancellation, the caller's key.</summary>
  public class GetSummaryInfoEventArgs : AsyncCompletedEventArgs
  {
    public GetSummaryInfoEventArgs(ISummaryObject summaryObject, ISummaryInfo summaryInfo, Exception error, bool cancelled, object userState)
      : base(error, cancelled, userState)
    {
      SummaryObject = summaryObject;
      SummaryInfo = summaryInfo;
    }

    public ISummaryObject SummaryObject { get; }

    public ISummaryInfo SummaryInfo { get; }
  }

  /// <summary>Gives the summaries of the objects of the types it is registered for, at once or one request at a time.</summary>
  public interface ISummaryController
  {
    bool IsBusy { get; }

    event EventHandler<GetSummaryInfoEventArgs> GetSummaryInfoCompleted;

    void GetSummaryInfoAsync(object userState, ISummaryObject summaryObject, SummaryTypes summaryType, bool forceRefresh);

    void GetSummaryInfoAsync(object userState, IDataConnectionSupport connectionSupport, string mainObjectFullName, string mainObjectType, string subObjectName, string subObjectType, SummaryTypes summaryType, bool forceRefresh);

    ISummaryInfo GetSummaryInfo(ISummaryObject summaryObject, SummaryTypes summaryType, bool forceRefresh);

    int GetIconIndex(ISummaryObject summaryObject);

    ISummaryObject GetParent(ISummaryObject summaryObject);

    void CancelAsync(object userState);
  }

  /// <summary>The summary window's registry of controllers: the controller type for each summary object type.</summary>
  public interface ISummaryWindowService
  {
    void RegisterController(Type summaryObjectType, Type controllerType);

    ISummaryController GetController(Type summaryObjectType);
  }

  /// <summary>An operation that gets a summary.</summary>
  public interface ISummaryOperation : IAsyncOperation
  {
  }
}

namespace Devart.SytaTor.SummaryControllers
{
  /// <summary>
  /// An operation that gets the summaries of several objects, which GetSummaryInfoForMultipleObjectsHandler (declared
  /// beside OnStartInternalOperationHandler) is given; no part starts one.
  /// </summary>
  internal abstract class GetSummaryInfoForMultipleObjectsOperation : Devart.Shell.Common.AsyncOperation.AsyncUIOperation
  {
  }
}
