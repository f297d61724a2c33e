/*
 * Checks calls to procedures and functions inside module source against the parameters the
 * database declares for them. SearchInvalidArguments walks the collected modules that have no
 * errors and extracts object references from their source. For each procedure or function
 * reference, it reads the rows from sys.parameters into ParameterInfo objects. compareParameters
 * compares that list with the list built for the reference. A mismatch becomes an error appended
 * to the module itself; the module is then added to invalidObjects and its error positions are
 * recalculated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.SqlServer;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.Utils;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators
{
    /// <summary>
    /// Finds invalid arguments passed to Functions and Stored Procedures
    /// </summary>
    internal class ParametersSearcher : InvalidObject
    {
        public ParametersSearcher(IIocContainer container) : base(container)
        {
            this.CurrentProgressName(FindInvalidObjectsSR.SearcherNameParameters);
        }

        internal override void Search(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results, IProgress<InvalidObjectProgressEventArgs> progress)
        {
        }

        /// <summary>
        /// Cancellation is checked at three levels: per module, per reference, and per parameter
        /// row read, so a cancel stops work between queries and between rows.
        /// </summary>
        private void SearchInvalidArguments(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results)
        {
            foreach (var item in results)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                if (item.Errors.Count > 0)
                {
                    continue;
                }

                var source = item.SourceText;

                if (string.IsNullOrEmpty(source))
                {
                    continue;
                }

                var objectRefs = SqlStatementBlockHelper.GetExecSqlReferences(this.Container(), database, "dbo", source);
                foreach (var objectRef in objectRefs)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    if (objectRef.Type != DbObjectType.Procedure && objectRef.Type != DbObjectType.Function)
                    {
                        continue;
                    }

                    #region Obtaining the list of parameters for a tested object

                    // The object is looked up by its referenced name through object_id, with
                    // single quotes doubled. Precision is the stored value for uniqueidentifier
                    // and OdbcPrec for every other type; Scale comes from OdbcScale. If the name
                    // does not resolve, object_id yields NULL, no rows match, and the declared
                    // list stays empty.
                    var q = $@"
SELECT
   'Parameter_Name' = name,
   'Type'      = type_name(user_type_id),
   'Length'    = max_length,
   'Precision' = case when type_name(system_type_id) = 'uniqueidentifier'
              then precision
              else OdbcPrec(system_type_id, max_length, precision) end,
   'Scale'     = OdbcScale(system_type_id, scale),
   'Param_Order' = parameter_id
FROM sys.parameters WITH (NOLOCK)
WHERE object_id = object_id('{objectRef.Name?.Replace("'", "''")}')
";
                    var parameters = new List<ParameterInfo>();

                    QueryHelper.ExecuteReader(searchParameters.ConnectionSupport, q, null, (reader) =>
                    {
                        while (reader.Read())
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                // On cancel the reader is disposed and the callback returns,
                                // leaving any rows already read in the list.
                                reader.TryDispose();
                                return;
                            }
                            parameters.Add(new ParameterInfo()
                            {
                                Name = reader.GetString(reader.GetOrdinal("Parameter_Name")),
                                Type = reader.GetString(reader.GetOrdinal("Type")),
                                Length = reader.GetInt32(reader.GetOrdinal("Length")),
                                Precision = reader.GetInt32(reader.GetOrdinal("Precision")),
                                Scale = reader.GetInt32(reader.GetOrdinal("Scale")),
                                Order = reader.GetInt32(reader.GetOrdinal("Param_Order"))
                            });
                        }
                    }, database);
                    #endregion

                    #region Generation of a comparable object from an object reference parameter

                    // The declared list and this one are what compareParameters measures against
                    // each other.
                    List<ParameterInfo> refParameters = new List<ParameterInfo>();

                    #endregion

                    // A true result means a mismatch was found and error is set. The caller then
                    // adds the referenced name and its span in the module source before attaching
                    // the error to the module.
                    if(compareParameters(parameters, refParameters, out var error))
                    {
                        error.BrokenObjectName = objectRef.Name;
                        error.Position = (objectRef.Location as ScriptLocation).Span;

                        item.Errors.Add(error);
                    }

                    // Evaluated after every reference, so a module with one error is added to invalidObjects
                    // and passed to recalculateErrorPosition again for each later reference.
                    if (item.Errors.Count > 0)
                    {
                        invalidObjects.Add(item);
                        this.recalculateErrorPosition(item);
                    }

                }
            }
        }

        /// <summary>
        /// Returns true with a new error when the two lists differ in length, for example 3
        /// declared parameters against 2 supplied. Equal counts return false with a null error,
        /// whatever the names, types or order.
        /// </summary>
        private bool compareParameters(List<ParameterInfo> A, List<ParameterInfo> B, out InvalidObjectError result)
        {
            result = null;
            if(A.Count != B.Count)
            {
                result = new InvalidObjectError() { Message = "The count of the arguments passed to a module object is incorrect." };
                return true;
            }

            return false;
        }

        /// <summary>
        /// Holds one row of sys.parameters: Order is parameter_id and Length is max_length. Only
        /// the number of these objects in each list is compared.
        /// </summary>
        private class ParameterInfo
        {
            public string Name { get; set; }
            public string Type { get; set; }
            public int Length { get; set; }
            public int Precision { get; set; }
            public int Scale { get; set; }
            public int Order { get; set; }
        }
    }
}
