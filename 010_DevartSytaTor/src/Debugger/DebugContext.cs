/*
 * Captures everything a debug session needs from a DebugTarget at construction: debugger id,
 * initial step, container, connection, document moniker and SQL text. Database-object targets take
 * their connection and moniker from the object. File targets take them from the document, and they
 * resolve an object only when the document exposes one. Subclasses supply the editor factory id
 * and the SQL text of an object.
 */
using System;
using Devart.Shell;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
    public abstract class DebugContext : IDebugContext
    {
        #region Constructors

        public DebugContext(DebugTarget target)
        {
            DebuggerId = target.DebuggerId;
            InitialStep = target.InitialStep;
            TargetType = target.TargetType;
            Container = target.Container;

            // Only DbObject and File targets are accepted; any other type throws
            // NotSupportedException.
            switch (target.TargetType)
            {
                case DebugTargetType.DbObject:
                    DbObject = (IDbObject)target.TargetData;
                    ConnectionSupport = DbObject.ConnectionSupport;
                    DocumentMoniker = DocumentUtils.GenerateObjectMoniker(DbObject);
                    break;
                case DebugTargetType.File:
                    Document = (IDocument)target.TargetData;
                    // File targets must be both IDocument and IConnectable, or these casts throw
                    // InvalidCastException.
                    ConnectionSupport = ((IConnectable)target.TargetData).ConnectionSupport;
                    DocumentMoniker = Document.Moniker;
                    DbObject = GetDbObject(Document);
                    break;
                default:
                    throw new NotSupportedException("Target was not supported for debugging");
            }
            // SQL comes from the object whenever one was resolved, even for a file target.
            // UnitType is set only in that case and otherwise keeps its default.
            if (DbObject != null)
            {
                UnitType = DebugUtils.GetUnitType(DbObject.ObjectType);
                // The abstract GetSqlText runs inside this base constructor, so an override
                // executes before the subclass constructor body.
                SqlText = GetSqlText(DbObject);
            }
            else
            {
                SqlText = GetSqlText(Document);
            }
        }

        #endregion

        #region Private methods

        private IDbObject GetDbObject(IDocument document)
        {
            var dbObjectDocument = document as IDbObjectDocument;
            return dbObjectDocument == null ? null : dbObjectDocument.DbObject;
        }

        private string GetSqlText(IDocument document)
        {
            var sqlDocument = document as ISqlDocument;
            return sqlDocument == null ? null : sqlDocument.Sql;
        }

        #endregion

        #region Abstract methods

        protected abstract string GetSqlText(IDbObject dbObject);

        public abstract Guid EditorFactoryId { get; }
        #endregion

        #region IDebugParameters Members

        public Guid DebuggerId { get; private set; }

        public IDocument Document { get; private set; }
        public string DocumentMoniker { get; private set; }

        public StepKind InitialStep { get; private set; }

        public string SqlText { get; private set; }

        public DebugTargetType TargetType { get; private set; }

        public UnitType UnitType { get; private set; }

        #endregion

        public IDbObject DbObject { get; private set; }

        public IDataConnectionSupport ConnectionSupport { get; private set; }


        public IIocContainer Container { get; private set; }
    }
}
