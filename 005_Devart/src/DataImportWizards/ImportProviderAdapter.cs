/*
 * Two read adapters, one for JSON and one for XML, each keep their import options and a read limit
 * that starts at -1. Every GetReader call builds a new file reader from those options and passes
 * the current limit to it. Reset does nothing, and HasRealColumnNames is always true for both
 * formats.
 */
using System.Data;
using Devart.SytaTor.DataImport;

namespace DataImportWizards
{
    internal class JsonImportAdapter : IImportDataAdapter
    {
        private JsonImportOptions options;
        private int maxReadsCount;

        public JsonImportAdapter(JsonImportOptions options)
        {
            this.options = options;
            // The limit starts at -1, and each reader gets that value until a caller sets another
            // through MaxAllowedReadsCount.
            this.MaxAllowedReadsCount = -1;
        }

        public IDataReader GetReader()
        {
            // A new reader is made on every call, so changing MaxAllowedReadsCount afterwards
            // affects only readers created later.
            return new JsonFileReader(this.options) { MaxAllowedReadsCount = this.MaxAllowedReadsCount };
        }

        public void Reset()
        { }

        public bool HasRealColumnNames
        {
            get { return true; }
        }

        public int MaxAllowedReadsCount
        {
            get { return this.maxReadsCount; }
            set { this.maxReadsCount = value; }
        }
    }

    internal class XmlImportAdapter : IImportDataAdapter
    {
        private XmlImportOptions options;
        private int maxReadsCount;

        public XmlImportAdapter(XmlImportOptions options)
        {
            this.options = options;
            this.MaxAllowedReadsCount = -1;
        }

        public IDataReader GetReader()
        {
            // As with JSON, each call returns a separate reader that carries the limit in force at
            // that moment.
            return new XmlFileReader(this.options) { MaxAllowedReadsCount = this.MaxAllowedReadsCount};
        }

        public void Reset()
        {
        }

        public bool HasRealColumnNames
        {
            get { return true; }
        }

        public int MaxAllowedReadsCount
        {
            get { return this.maxReadsCount; }
            set { this.maxReadsCount = value; }
        }
    }
}
