/*
 * Script-file import strategy for SQL Server: the create-table step writes the target table's DDL
 * text plus a new line, and Commit runs the base commit before appending SET NOEXEC OFF to the
 * script.
 */
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor.DataImport.Strategies
{
    class SqlServerDataImportFileStrategy : DataImportFileStrategy
    {
        public SqlServerDataImportFileStrategy(IIocContainer container) : base(container)
        {
        }

        protected override void ProcessCreateTableStatement()
        {
            Builder.ProcessCustomStatement(TargetTable.GetDdlText(null), StatementMode.Build);
            Builder.BuildNewLine();
        }

        /// <summary>
        /// Commits the script and appends the "SET NOEXEC OFF" statement. 
        /// </summary>
        public override void Commit()
        {
            base.Commit();
            Builder.ProcessCustomStatement("SET NOEXEC OFF", StatementMode.Build);
        }
    }
}
