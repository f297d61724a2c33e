/*
 * Implements a SQLite scalar function named XML_SCHEMA_NAMESPACE that hands each lookup to a
 * SchemaCacheReader built over the backup metadata connection. Init must run before Execute,
 * because Init is where the reader is created; Dispose releases it.
 */
namespace XmlSchemaFunctions
{
    using System.Data;
    using System.Runtime.CompilerServices;

    using Xml.SchemaCache;
    using Devart.Data.SQLite;
    using Devart.SqlBackupReader;

    using DataAccess;

    internal class XmlSchemaNamespaceFunction : SQLiteScalarFunction<string, string, string>, IDbInitializer
    {
        private SchemaCacheReader schemaCacheReader;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XmlSchemaNamespaceFunction()
            : base("XML_SCHEMA_NAMESPACE")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string Execute(string value, string ns, SQLiteConnection cnn)
        {
            return this.schemaCacheReader.FindCollectionName(value, ns);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The field is cleared after disposal, so a repeated Dispose skips the reader.
            if (this.schemaCacheReader != null)
            {
                this.schemaCacheReader.Dispose();
            }

            this.schemaCacheReader = null;
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(IDbConnection cnn)
        {
            // A connection that is not a BackupMetadataConnection reaches the reader's constructor
            // as null, because of the as cast.
            this.schemaCacheReader = new SchemaCacheReader(cnn as BackupMetadataConnection);
        }
    }
}
