/*
 * Abstract base for exporters that read rows from a data source and hand them one at a time to a
 * subclass through RowExport. Callers set DataSource and, optionally, the member, column map,
 * culture, start index, row list and record limit, then call Execute with a file name or a
 * TextWriter. ExportInternal validates the settings, raises ExportStarted, builds column metadata,
 * calls BeginExport and ProcessExport, and always ends with EndExport and ExportFinished.
 * ProcessExport remaps columns, appends defaults for unmapped columns and normalizes values, and
 * RowExporting and RowError handlers can skip, retry or cancel rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using DataImportWizards;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport
{
  public abstract class ExportBase<TOptions> : IDataExport where TOptions : ExportOptionGroup, new()
  {
    // Fields
    private object dataSource;
    private string dataMember;
    private RowSource dataEnumerator;
    private ColumnInfoCollection dataReaderColumnInfo;
    private bool openAfterExport;
    /// <summary>
    /// Set by Cancel and by handlers choosing Cancel, and read by the row loop before each fetch;
    /// volatile so a write from another thread is seen by the loop.
    /// </summary>
    protected volatile bool canceled;
    private bool printAfterExport;
    /// <summary>
    /// Zero means no limit; otherwise ProcessExport stops after this many fetched rows, counting
    /// skipped and failed rows too.
    /// </summary>
    private int exportRecordCount;
    /// <summary>
    /// Rows actually passed to RowExport; this is the count reported through ExportFinished.
    /// </summary>
    private int exportedRecordCount;
    /// <summary>
    /// Running 1-based row number given to RowExporting handlers; reset by OnExportStarted.
    /// </summary>
    private int currentRecordCount;
    private DataExportTableMap columnsMap;
    private CultureInfo cultureInfo;
    private TOptions options;
    private MetaData metaData;
    /// <summary>
    /// True for IList and IListSource sources, whose values go through ProviderConvert before each
    /// row is exported.
    /// </summary>
    private bool isListSource;
    private IProviderTypesMap typesMap;
    /// <summary>
    /// Keys into the events list, one per event, created once per closed generic type in the static
    /// constructor.
    /// </summary>
    private static readonly object EventExportStarted;
    private static readonly object EventExportFinished;
    private static readonly object EventRowExporting;
    private static readonly object EventRowError;
    private ExportDestinationType exportDestinationType;
    private string fileName;
    protected TextWriter destinationWriter;
    private int startRecordIndex;
    private List<int> rows;
    private DestinationSequence sequence;

    protected abstract void BeginExport();

    protected abstract void RowExport(object[] values);

    // Events definitions
    private EventHandlerList events = new EventHandlerList();
    public event EventHandler ExportStarted
    {
      add
      {
        this.events.AddHandler(ExportBase<TOptions>.EventExportStarted, value);
      }
      remove
      {
        this.events.RemoveHandler(ExportBase<TOptions>.EventExportStarted, value);
      }
    }
    public event EventHandler<ExportFinishedEventArgs> ExportFinished
    {
      add
      {
        this.events.AddHandler(ExportBase<TOptions>.EventExportFinished, value);
      }
      remove
      {
        this.events.RemoveHandler(ExportBase<TOptions>.EventExportFinished, value);
      }
    }
    public event EventHandler<RowExportEventArgs> RowExporting
    {
      add
      {
        this.events.AddHandler(ExportBase<TOptions>.EventRowExporting, value);
      }
      remove
      {
        this.events.RemoveHandler(ExportBase<TOptions>.EventRowExporting, value);
      }
    }
    public event EventHandler<RowErrorEventArgs> RowError
    {
      add
      {
        this.events.AddHandler(ExportBase<TOptions>.EventRowError, value);
      }
      remove
      {
        this.events.RemoveHandler(ExportBase<TOptions>.EventRowError, value);
      }
    }

    // Static constructor
    static ExportBase()
    {
      ExportBase<TOptions>.EventExportStarted = new object();
      ExportBase<TOptions>.EventExportFinished = new object();
      ExportBase<TOptions>.EventRowExporting = new object();
      ExportBase<TOptions>.EventRowError = new object();
    }

    // Constructor
    protected ExportBase()
    {
      // Options are created here, so Options always has a value after construction.
      if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
        LicenseManager.IsValid(typeof (ExportBase<TOptions>));
      options = this.CreateOptions();
    }

    // Properties
    public IProviderTypesMap ProviderTypesMap
    {
      get
      {
        return typesMap;
      }
      set
      {
        typesMap = value;
      }
    }

    public DataExportTableMap Columns
    {
      get
      {
        // Reading Columns creates an empty map, and from then on CheckExportParams validates that
        // map on every export.
        if (columnsMap == null)
          columnsMap = new DataExportTableMap();
        return columnsMap;
      }
      set
      {
        columnsMap = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public TOptions Options
    {
      get
      {
        return options;
      }
    }

    public object DataSource
    {
      get
      {
        return dataSource;
      }
      set
      {
        // Only these source kinds are accepted. Anything else throws ArgumentException, including
        // null, because type patterns never match null.
        switch (value)
        {
          case DataTable _:
          case DataSet _:
          case ITableSource _:
          case DataView _:
          case DataViewManager _:
          case IDbCommand _:
          case IDataReader _:
            dataSource = value;
            isListSource = false;
            break;
          case IList _:
          case IListSource _:
            dataSource = value;
            isListSource = true;
            break;
          default:
            throw new ArgumentException(DataExportImportSR.InvalidDataSource);
        }
      }
    }

    public string DataMember
    {
      get
      {
        return dataMember;
      }
      set
      {
        dataMember = value;
      }
    }

    public CultureInfo CultureInfo
    {
      get
      {
        return cultureInfo;
      }
      set
      {
        cultureInfo = value;
      }
    }

    [Description("Start data row index which export data will begein.")]
    public int StartRecordIndex
    {
      get
      {
        return startRecordIndex;
      }
      set
      {
        startRecordIndex = value;
      }
    }

    public List<int> Rows
    {
      get
      {
        return rows;
      }
      set
      {
        rows = value;
      }
    }

    [Description("Rows count to export.")]
    public int ExportRecordCount
    {
      get
      {
        return exportRecordCount;
      }
      set
      {
        exportRecordCount = value;
      }
    }

    [Description("Open exported file after export procedure.")]
    public bool OpenAfterExport
    {
      get
      {
        return openAfterExport;
      }
      set
      {
        openAfterExport = value;
      }
    }

    IOptionGroup IDataExport.Options
    {
      get
      {
        return options;
      }
    }

    [Description("Print exported file after export procedure.")]
    public bool PrintAfterExport
    {
      get
      {
        return printAfterExport;
      }
      set
      {
        printAfterExport = value;
      }
    }

    protected DestinationSequence DestinationSequence
    {
      get
      {
        return sequence;
      }
      set
      {
        sequence = value;
      }
    }

    protected virtual bool NeedsTextRepresentation
    {
      get
      {
        return false;
      }
    }

    protected ExportDestinationType DestinationType
    {
      get
      {
        return exportDestinationType;
      }
    }

    /// <summary>
    /// The file name for file exports, otherwise the writer given to Execute.
    /// </summary>
    protected object Destination
    {
      get
      {
        if (this.DestinationType == ExportDestinationType.FileName)
          return fileName;
        return destinationWriter;
      }
    }

    protected virtual bool ForceProviderSpecificFetchType
    {
      get
      {
        return false;
      }
    }

    protected internal MetaData MetaData
    {
      get
      {
        return metaData;
      }
    }

    public virtual bool IsTypeSupported(IDbColumnType type)
    {
      return true;
    }

    /// <summary>
    /// Both overloads store the destination and run the same export; a file export always uses
    /// DestinationSequence.None.
    /// </summary>
    public void Execute(string destination)
    {
      ExportHelpers.ValidateNotNull(destination, nameof (destination));
      this.PrepareExport(ExportBase<TOptions>.ExportDestinationType.FileName, destination, null, DestinationSequence.None);
      this.ExportInternal();
    }

    public void Execute(TextWriter destination, DestinationSequence sequence)
    {
      ExportHelpers.ValidateNotNull(destination, nameof (destination));
      this.PrepareExport(ExportBase<TOptions>.ExportDestinationType.Stream, null, destination, sequence);
      this.ExportInternal();
    }

    public void Cancel()
    {
      this.canceled = true;
    }

    /// <summary>
    /// Any failure while reading options is rethrown as ArgumentException with the original as
    /// inner exception.
    /// </summary>
    public void LoadOptions(XmlReader reader)
    {
      try
      {
        ((IOptionGroup) this.options).Load(reader);
      }
      catch (Exception ex)
      {
        throw new ArgumentException(DataExportImportSR.CannotLoadOptions, ex);
      }
    }

    public void SaveOptions(XmlTextWriter writer)
    {
      try
      {
        this.options.Save(writer);
      }
      catch (Exception ex)
      {
        throw new ArgumentException(DataExportImportSR.CannotSaveOptions, ex);
      }
    }

    /// <summary>
    /// Replaces the options object, so an instance obtained earlier from Options no longer affects
    /// exports.
    /// </summary>
    public void ResetOptions()
    {
      options = this.CreateOptions();
    }

    protected virtual TOptions CreateOptions()
    {
      return new TOptions();
    }

    /// <summary>
    /// Column info read from the source is combined with the column map into MetaData.
    /// ProcessExport compares the two counts to decide whether columns must be remapped.
    /// </summary>
    protected virtual void GetMetaData(bool forceKeyColumns)
    {
      dataReaderColumnInfo = new ColumnInfoCollection(dataSource, dataMember, this.ProviderTypesMap, this.ForceProviderSpecificFetchType);
      metaData = new MetaData(dataReaderColumnInfo, columnsMap, forceKeyColumns);
    }

    protected void ExportInternal()
    {
      this.CheckExportParams();
      // Cleared on every run, so an earlier Cancel does not stop this export.
      canceled = false;
      this.OnExportStarted(this);
      this.GetMetaData(false);
      Exception error = null;
      try
      {
        this.BeginExport();
        // A source with no columns still gets BeginExport and EndExport, but no rows are read.
        if (dataReaderColumnInfo.Count > 0)
          this.ProcessExport();
      }
      catch (Exception ex)
      {
        // Kept so ExportFinished can report the failure; the exception still propagates after
        // EndExport.
        error = ex;
        throw;
      }
      finally
      {
        this.EndExport();
        this.OnExportFinished(this, error);
      }
    }

    /// <summary>
    /// Values that are neither IFormattable nor IConvertible give null, which ProviderConvert turns
    /// into an IncompatibleColumnType error. IFormattable values become a string in CultureInfo
    /// whatever dataType is, and other IConvertible values convert only to decimal. A bool with
    /// dataType int therefore gives null.
    /// </summary>
    protected virtual object ConvertValueCorrespondMetaType(object value, Type dataType)
    {
      IFormattable formattable = value as IFormattable;
      IConvertible convertible = value as IConvertible;
      if (convertible == null && formattable == null)
        return null;
      try
      {
        if (formattable != null)
          return formattable.ToString(null, CultureInfo);
        if (dataType == typeof (Decimal))
          return convertible.ToDecimal(CultureInfo);
      }
      catch (FormatException)
      {
        return value.ToString();
      }
      return null;
    }

    /// <summary>
    /// Opening and printing happen only when a file name was set and the file exists. The writer
    /// and file name are then cleared, and the row source is disposed.
    /// </summary>
    protected virtual void EndExport()
    {
      destinationWriter = null;
      if (this.OpenAfterExport && !string.IsNullOrEmpty(fileName) && File.Exists(fileName))
        ExportHelpers.OpenFile(fileName);
      if (this.PrintAfterExport && !string.IsNullOrEmpty(fileName) && File.Exists(fileName))
        ExportHelpers.PrintFile(fileName);
      fileName = null;
      if (dataEnumerator == null)
        return;
      ((IDisposable) dataEnumerator).Dispose();
    }

    /// <summary>
    /// The counters are reset even when no handler is attached.
    /// </summary>
    protected virtual void OnExportStarted(object sender)
    {
      EventHandler eventHandler = (EventHandler) this.events[ExportBase<TOptions>.EventExportStarted];
      currentRecordCount = 0;
      exportedRecordCount = 0;
      if (eventHandler == null)
        return;
      eventHandler(sender, EventArgs.Empty);
    }

    protected virtual void OnExportFinished(object sender, Exception failException)
    {
      EventHandler<ExportFinishedEventArgs> eventHandler = (EventHandler<ExportFinishedEventArgs>) this.events[ExportBase<TOptions>.EventExportFinished];
      if (eventHandler == null)
        return;
      // Built only when a handler exists, carrying the cancel flag, any failure and the exported
      // row count.
      ExportFinishedEventArgs e = new ExportFinishedEventArgs(canceled, failException, this.GetExportedRowsCount());
      eventHandler(sender, e);
    }

    protected virtual int GetExportedRowsCount()
    {
      return exportedRecordCount;
    }

    /// <summary>
    /// Numbers every row offered, including rows later skipped, and returns whatever action the
    /// handler leaves in the event args.
    /// </summary>
    private RowExportAction IsRowExporting(object[] values)
    {
      ++currentRecordCount;
      RowExportEventArgs e = new RowExportEventArgs(values, currentRecordCount);
      this.OnRowExporting(e);
      return e.Action;
    }

    protected virtual void OnRowExporting(RowExportEventArgs e)
    {
      (this.events[ExportBase<TOptions>.EventRowExporting] as EventHandler<RowExportEventArgs>)?.Invoke(this, e);
    }

    protected virtual void OnRowError(object sender, RowErrorEventArgs e)
    {
      (this.events[ExportBase<TOptions>.EventRowError] as EventHandler<RowErrorEventArgs>)?.Invoke(sender, e);
    }

    private void PrepareExport(ExportDestinationType exportType, string fileName, TextWriter destinationWriter, DestinationSequence seq)
    {
      this.DestinationSequence = seq;
      exportDestinationType = exportType;
      this.fileName = fileName;
      this.destinationWriter = destinationWriter;
    }

    protected virtual void ProcessExport()
    {
      // The row source starts at StartRecordIndex and is given the Rows list before any row is
      // fetched.
      dataEnumerator = new RowSource(dataSource, dataMember, dataReaderColumnInfo, this.ForceProviderSpecificFetchType);
      this.dataEnumerator.SetPosition(this.StartRecordIndex);
      dataEnumerator.Rows = this.Rows;
      object[] destinationValues = null;
      int[] numArray = null;
      // needsRemap is true when the metadata column count differs from the reader's. numArray then
      // maps each output column to the reader column that compares equal with ==. For example,
      // reader columns A, B, C with metadata B, C give {1, 2}.
      bool needsRemap = metaData.Count != dataReaderColumnInfo.Count;
      // Default values for unmapped not-null columns are appended after the real columns. With 3
      // columns and 2 unmapped, the array has 5 slots and the defaults go in slots 3 and 4.
      int unmappedCount = columnsMap == null ? 0 : columnsMap.UnmappedNotNullColumns.Count;
      if (needsRemap || unmappedCount > 0)
      {
        destinationValues = new object[metaData.Count + unmappedCount];
        if (needsRemap)
        {
          numArray = new int[metaData.Count];
          for (int metaIndex = 0; metaIndex < metaData.Count; ++metaIndex)
          {
            ColumnInfo metaColumn = metaData[metaIndex];
            for (int readerIndex = 0; readerIndex < dataReaderColumnInfo.Count; ++readerIndex)
            {
              ColumnInfo readerColumn = dataReaderColumnInfo[readerIndex];
              if (metaColumn == readerColumn)
                numArray[metaIndex] = readerIndex;
            }
          }
        }
      }
      int fetchedCount = 0;
      exportedRecordCount = 0;
      while (!this.dataEnumerator.IsEndOfData() && !canceled)
      {
        if (exportRecordCount != 0 && exportRecordCount == fetchedCount)
          break;
        object[] objArray = this.dataEnumerator.GetNextRow();
        if (objArray != null)
        {
          // With no remap and no extra columns, the fetched array itself is passed on.
          if (!needsRemap && unmappedCount == 0)
          {
            destinationValues = objArray;
          }
          else
          {
            if (needsRemap)
            {
              Array.Clear(destinationValues, 0, destinationValues.Length);
              for (int index = 0; index < numArray.Length; ++index)
                destinationValues[index] = objArray[numArray[index]];
            }
            if (!needsRemap && unmappedCount > 0)
              Array.Copy(objArray, destinationValues, objArray.Length);
            for (int index = 0; index < unmappedCount; ++index)
              destinationValues[destinationValues.Length - unmappedCount + index] = columnsMap.UnmappedNotNullColumns[index].DefaultValue;
          }
          // A RowError handler choosing Retry runs conversion and export again for the same row;
          // values already converted in the failed attempt stay converted.
          bool retry = true;
          while (retry)
          {
            retry = false;
            try
            {
              if (!this.ForceProviderSpecificFetchType)
              {
                for (int index = 0; index < destinationValues.Length; ++index)
                {
                  object obj = destinationValues[index];
                  // Values MiscUtils.IsNull reports as null become DBNull; the others are
                  // normalized according to the column kind.
                  if (obj != DBNull.Value)
                  {
                    if (Devart.Shell.Common.Utils.MiscUtils.IsNull(obj))
                    {
                      destinationValues[index] = DBNull.Value;
                    }
                    else
                    {
                      try
                      {
                        ColumnInfo columnInfo = metaData[index];
                        if (columnInfo.ColumnInfoType == ColumnInfoType.BlobStream)
                        {
                          Stream stream = obj as Stream;
                          if (stream.Position > 0L)
                            stream.Seek(0L, SeekOrigin.Begin);
                          // BlobStream values are rewound and read fully into a byte array capped
                          // at int.MaxValue bytes; the loop is needed because Read may return
                          // fewer bytes than requested.
                          byte[] buffer = new byte[stream.Length > int.MaxValue ? int.MaxValue : stream.Length];
                          if (stream.Length > 0L)
                          {
                            int offset = 0;
                            int read;
                            while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                              offset += read;
                          }
                          destinationValues[index] = buffer;
                        }
                        else if (columnInfo.ColumnInfoType == ColumnInfoType.TextStream)
                          destinationValues[index] = obj.ToString();
                        else if (columnInfo.ColumnInfoType == ColumnInfoType.TypeConvertertable)
                          destinationValues[index] = columnInfo.TryGetFrameworkValue(obj, !this.NeedsTextRepresentation, this.CultureInfo);
                        else if (columnInfo.ColumnInfoType == ColumnInfoType.Default && columnInfo.FetchType == ReaderReturnType.CharArray && columnInfo.DataType == typeof (string) || columnInfo.FetchType == ReaderReturnType.ByteArray)
                        {
                          // The condition groups as (Default and CharArray and string) or
                          // ByteArray, because && binds tighter than ||; byte data in either case
                          // becomes prefixed hex without spaces.
                          byte[] data = obj as byte[];
                          if (data != null)
                          {
                            destinationValues[index] = ExportHelpers.ToHexString(data, false);
                            // Moves on to the next column.
                            continue;
                          }
                          destinationValues[index] = obj.ToString();
                        }
                      }
                      catch (Exception ex)
                      {
                        // Overflow and cast failures become MessageException naming the column and
                        // the absolute 1-based row. StartRecordIndex 100 with fetchedCount 4
                        // reports row 105.
                        if (ex is OverflowException || ex is InvalidCastException)
                          throw new MessageException(string.Format(DataExportImportSR.CannotConvert, metaData[index].ColumnName, this.StartRecordIndex + fetchedCount + 1), ex);
                        throw;
                      }
                    }
                  }
                }
              }
              RowExportAction rowExportAction = this.IsRowExporting(destinationValues);
              if (rowExportAction == RowExportAction.Cancel)
              {
                canceled = true;
                return;
              }
              // continue ends this attempt, and because the retry flag is false the row is counted
              // in fetchedCount but not written.
              if (rowExportAction == RowExportAction.Skip)
                continue;
              // List sources have their values converted to the metadata types before export.
              if (isListSource)
                this.ProviderConvert(destinationValues);
              this.RowExport(destinationValues);
              ++exportedRecordCount;
            }
            catch (Exception error)
            {
              // FormatException and OverflowException are wrapped in MessageException, and the
              // last constructor argument of RowErrorEventArgs is then false. For these errors,
              // ThrowException throws the wrapper instead of rethrowing the original.
              bool exceptionInnerException = true;
              bool rethrowOriginal = true;
              if (error is FormatException || error is OverflowException)
              {
                error = new MessageException(error.Message, error);
                exceptionInnerException = false;
                rethrowOriginal = false;
              }
              RowErrorEventArgs e = new RowErrorEventArgs(destinationValues, error, !(error is ConversionException) && exceptionInnerException);
              this.OnRowError(this, e);
              if (e.Action == RowErrorAction.Cancel)
              {
                canceled = true;
                return;
              }
              if (e.Action == RowErrorAction.Retry)
              {
                retry = true;
              }
              else
              {
                // Any action other than Cancel, Retry and ThrowException drops this row and
                // continues; the row still counts toward fetchedCount.
                if (e.Action != RowErrorAction.ThrowException)
                  break;
                if (rethrowOriginal)
                  throw;
                throw e.Exception;
              }
            }
          }
          // Counts every non-null fetched row, whether exported, skipped or dropped after an
          // error, so the ExportRecordCount limit applies to all of them.
          ++fetchedCount;
        }
      }
    }

    /// <summary>
    /// Runs before ExportStarted, so invalid settings throw without raising either event.
    /// </summary>
    private void CheckExportParams()
    {
      if (dataSource == null)
        throw new ArgumentException(DataExportImportSR.InvalidDataSource, "DataSource");
      // A neutral culture has no region data for number and date formats, so only specific
      // cultures or null are accepted.
      if (cultureInfo != null && cultureInfo.IsNeutralCulture)
        throw new ArgumentException(DataExportImportSR.InvalidCulture, "CultureInfo");
      if (columnsMap != null)
        this.CheckColumnsBinding();
      this.options.Check();
    }

    /// <summary>
    /// Converts in place each value whose runtime type differs from the metadata column type; null
    /// and DBNull are left unchanged.
    /// </summary>
    private bool ProviderConvert(object[] values)
    {
      int index = 0;
      for (int length = values.Length; index < length; ++index)
      {
        object obj = values[index];
        if (obj != null && !(obj is DBNull) && obj.GetType() != this.metaData[index].DataType)
        {
          object correspondMetaType = this.ConvertValueCorrespondMetaType(obj, this.metaData[index].DataType);
          if (correspondMetaType == null)
            throw new ArgumentException(DataExportImportSR.IncompatibleColumnType);
          values[index] = correspondMetaType;
        }
      }
      return true;
    }

    /// <summary>
    /// Both boolean texts must be set and source names must be unique. An empty export name is
    /// filled from the source name, and export names must then be unique too. The comparisons use
    /// == and are case sensitive.
    /// </summary>
    private void CheckColumnsBinding()
    {
      if (columnsMap.Options.GetTrueText() == null || columnsMap.Options.GetFalseText() == null)
        throw new ArgumentException(DataExportImportSR.InvalidColumnBooleanMapping, "BooleanFormat");
      for (int index = 0; index < columnsMap.Count; ++index)
      {
        string sourceColumnName = columnsMap[index].SourceColumnName;
        for (int otherIndex = index + 1; otherIndex < columnsMap.Count; ++otherIndex)
        {
          if (columnsMap[otherIndex].SourceColumnName == sourceColumnName)
            throw new ArgumentException(DataExportImportSR.InvalidColumnNamesMapping, "Columns");
        }
      }
      for (int index = 0; index < columnsMap.Count; ++index)
      {
        if (string.IsNullOrEmpty(columnsMap[index].ExportColumnName))
          columnsMap[index].ExportColumnName = columnsMap[index].SourceColumnName;
        string exportColumnName = columnsMap[index].ExportColumnName;
        for (int otherIndex = index + 1; otherIndex < columnsMap.Count; ++otherIndex)
        {
          if (columnsMap[otherIndex].ExportColumnName == exportColumnName)
            throw new ArgumentException(DataExportImportSR.InvalidColumnNamesMapping, "Columns");
        }
      }
    }

    protected enum ExportDestinationType
    {
      FileName,
      Stream,
    }
  }
}
