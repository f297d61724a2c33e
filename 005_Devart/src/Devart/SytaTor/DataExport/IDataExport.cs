/*
 * Declares the contract of a data export engine. It takes a data source and a column map, a record
 * window or row list, culture and options, and writes to a named destination or a TextWriter.
 * Events report start, finish, each row and row errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Devart.Shell;

namespace Devart.SytaTor.DataExport
{
    public interface IDataExport
    {
        DataExportTableMap Columns { get; set; }

        object DataSource { get; set; }

        string DataMember { get; set; }

        CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Together with ExportRecordCount, this marks the window of records to export, and Rows
        /// carries explicit row numbers.
        /// </summary>
        int StartRecordIndex { get; set; }

        List<int> Rows { get; set; }

        int ExportRecordCount { get; set; }

        bool OpenAfterExport { get; set; }

        IOptionGroup Options { get; }

        IProviderTypesMap ProviderTypesMap { get; set; }

        bool PrintAfterExport { get; set; }

        void Execute(string destination);

        /// <summary>
        /// The DestinationSequence value gives this call's position among writes to a shared
        /// writer.
        /// </summary>
        void Execute(TextWriter destination, DestinationSequence sequence);

        void Cancel();

        void LoadOptions(XmlReader reader);

        void SaveOptions(XmlTextWriter writer);

        void ResetOptions();

        bool IsTypeSupported(IDbColumnType type);

        event EventHandler ExportStarted;

        event EventHandler<ExportFinishedEventArgs> ExportFinished;

        /// <summary>
        /// Each exported row raises this event, whose arguments use RowExportAction to continue,
        /// skip or cancel.
        /// </summary>
        event EventHandler<RowExportEventArgs> RowExporting;

        event EventHandler<RowErrorEventArgs> RowError;
    }
}
