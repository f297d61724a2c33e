/*
 * Serves as the abstract base for SQL Server invalid-object searches. Subclasses implement Search,
 * add the models they find to invalidObjects, set a progress name and call ProcessReport, which
 * pushes each model to the progress sink and then empties the list. The helpers fill in the text
 * position of a model's first error and split dotted object names into database, schema and name
 * parts. Both the helpers and the position lookup resolve their services from the container passed
 * to the constructor.
 */
using System.Collections.Generic;
using System;
using Devart.SytaTor.DbObjectModels;
using System.Threading;
using DevExpress.Data;
using Wintellect.PowerCollections;
using System.Data.Common;
using System.Linq;
using System.ComponentModel.Design.Serialization;
using Devart.SytaTor.Repository;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
    internal abstract partial class InvalidObject
    {
        /// <summary>
        /// Accumulates the models found by a subclass until ProcessReport drains it.
        /// </summary>
        protected IList<InvalidObjectModel> invalidObjects;
        protected TextCache tokCache;
        private string currentProgressName;
        public string CurrentProgressName()
        {
            return currentProgressName;
        }
        /// <summary>
        /// The setter is protected, so only subclasses choose the name that travels with every
        /// progress report.
        /// </summary>
        protected void CurrentProgressName(string value)
        {
            currentProgressName = value;
        }
        private IIocContainer container;
        protected IIocContainer Container()
        {
            return container;
        }
        private void Container(IIocContainer value)
        {
            container = value;
        }
        /// <summary>
        /// This method is task to check a sql script for errors
        /// </summary>
        internal abstract void Search(CancellationToken cancellationToken, string messageFailedSearch, FindInvalidObjectParameters parameters, IList<InvalidObjectModel> invalidObjectModels, IProgress<InvalidObjectProgressEventArgs> p);

        /// <summary>
        /// The container is stored first because SeparateNames and recalculateErrorPosition resolve
        /// services from it.
        /// </summary>
        public InvalidObject(IIocContainer container)
        {
            Container(container);
            invalidObjects = new List<InvalidObjectModel>();
            tokCache = new TextCache();
        }
        /// <summary>
        /// This method is task to send notifications to the progress
        /// </summary>
        /// <param name="p">A provider to sending notifications</param>
        protected void ProcessReport(IProgress<InvalidObjectProgressEventArgs> p)
        {
            // With nothing found, a single report at 100 with a null item still tells the consumer
            // the step has finished.
            if (invalidObjects == null || invalidObjects.Count == 0)
            {
                p.Report(new InvalidObjectProgressEventArgs(100, CurrentProgressName(), null));
                return;
            }

            int index = 0;
            foreach (var item in invalidObjects)
            {
                // Percent uses the index before increment with integer division; four items report
                // 0, 25, 50 and 75, so the loop itself never reports 100.
                InvalidObjectProgressEventArgs args = new InvalidObjectProgressEventArgs((index * 100 / invalidObjects.Count), CurrentProgressName(), item);
                p.Report(args);
                index++;
            }
            // Clearing keeps a later call from resending models that were already reported.
            invalidObjects.Clear();
        }
        /// <summary>
        /// This method is task to recalculate an error text position
        /// </summary>
        protected void recalculateErrorPosition(InvalidObjectModel model)
        {
            // error position is calculated yet
            if (model.Errors.Count == 0 || model.Errors[0].Position != null) return;

            // an error position is calculate now
            string sqlText = model.SourceText;

            string brokenObjName = model.Errors[0].BrokenObjectName;
            // Only the first error gets a position, located by its database and schema parts in
            // the model's source text; the early return above skips models with no errors or with
            // a position already set.
            model.Errors[0].Position = Invalidators.SqlStatementBlockHelper.GetFragment(Container(), model.Errors[0].BrokenObjectNameParts["database"], model.Errors[0].BrokenObjectNameParts["schema"], sqlText, brokenObjName);
        }
        /// <summary>
        /// This method is task to parse full name of a database object
        /// </summary>
        protected IEnumerable<Tuple<string, string>> GetParts(string fullName)
        {
            // Because this is an iterator, SeparateNames and the checks below run only when the
            // result is enumerated, not when GetParts is called.
            string objectDatabaseName;
            string objectSchemaName;
            string objectName;
            SeparateNames(fullName, out objectDatabaseName, out objectSchemaName, out objectName);

            // A fully qualified three-part name is required, so "dbo.Proc" fails here on the
            // missing database.
            if (string.IsNullOrEmpty(objectDatabaseName))
            {
                throw new ArgumentNullException("objectDatabaseName cannot be empty. Please check a sql script");
            }

            if (string.IsNullOrEmpty(objectSchemaName))
            {
                throw new ArgumentNullException("objectSchemaName cannot be empty. Please check a sql script");
            }

            if (string.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException("objectName cannot be empty. Please check a sql script");
            }

            yield return new Tuple<string, string>("database", objectDatabaseName);
            yield return new Tuple<string, string>("schema", objectSchemaName);
            yield return new Tuple<string, string>("object", objectName);
        }
        /// <summary>
        /// Missing parts are filled in from the defaults, so "Proc" with defaults "Db" and "dbo"
        /// yields database "Db", schema "dbo" and name "Proc". The last key is "name", whereas
        /// GetParts uses "object".
        /// </summary>
        protected IEnumerable<Tuple<string, string>> GetObjectParts(string fullName, string defaultDatabaseName, string defaultSchemaName)
        {
            string databaseName;
            string schemaName;
            string name;
            SeparateNames(fullName, out databaseName, out schemaName, out name);

            if (string.IsNullOrEmpty(databaseName))
            {
                databaseName = defaultDatabaseName;
            }

            if (string.IsNullOrEmpty(schemaName))
            {
                schemaName = defaultSchemaName;
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("objectName cannot be empty. Please check a sql script");
            }

            yield return new Tuple<string, string>("database", databaseName);
            yield return new Tuple<string, string>("schema", schemaName);
            yield return new Tuple<string, string>("name", name);

        }
        private void SeparateNames(string fullName, out string odName, out string osName, out string onName)
        {
            odName = null;
            osName = null;
            onName = null;
            var names = Container().Resolve<ISchemaObjectNameConverter>().Split(fullName, true, true);
            // One part is the name, and two parts are schema and name. Any other count reads the
            // first three entries as database, schema and name.
            if (names.Length == 1)
            {
                onName = names[0];
                return;
            }
            if (names.Length == 2)
            {
                osName = names[0];
                onName = names[1];
                return;
            }
            odName = names[0];
            osName = names[1];
            onName = names[2];
        }
    }
}
