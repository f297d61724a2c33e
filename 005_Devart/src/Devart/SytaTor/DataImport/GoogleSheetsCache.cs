/*
 * Mutable holder for a sheets service, a sheet lookup, data options with fetched values, and
 * schema options; the setters do no checks, so every property may be null or default until
 * assigned.
 */
using System.Collections.Generic;
using System.Drawing;
using Google.Apis.Sheets.v4;
using System.Data;

namespace Devart.SytaTor.DataImport
{
    internal class GoogleSheetsCache
    {
        public SheetsService GoogleSheetsService { get; set; }

        public IReadOnlyDictionary<int, string> Sheets { get; set; }


        #region DATA OPTIONS

        public string DataSheet { get; set; }

        public Rectangle DataRange { get; set; }

        /// <summary>
        /// Not refreshed when DataSheet or DataRange change; callers must reload it themselves.
        /// </summary>
        public IList<IList<object>> Values { get; set; }

        #endregion

        #region SCHEMA OPTIONS

        public string SchemaSheet { get; set; }

        public Rectangle SchemaRange { get; set; }

        public HeaderLocation HeaderLocation { get; set; }

        public Point HeaderPosition { get; set; }

        #endregion

        public DataDirection DataDirection { get; set; }

        public DataTable SchemaTable { get; set; }
    }
}
