/*
 * Implements a SQLite scalar function named PERMISSION_NAME that turns a four-character permission
 * code into its readable name using a fixed table. Only the second argument is consulted. The
 * lookup is exact, so case and trailing spaces both matter.
 */
namespace PermissionFunctions
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    using Devart.Data.SQLite;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Auto-generated code requires an exception to policy")]
    internal class PermissionNameFunction : SQLiteScalarFunction<object, string, string>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PermissionNameFunction()
            : base("PERMISSION_NAME")
        {   
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string Execute(object s1, string s2, SQLiteConnection connection)
        {
            string resultValue;
            // A null code is answered here because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (s2 == null)
            {
                return null;
            }
            // An unknown code leaves resultValue null, so SQL sees NULL. For example, 'SL  ' gives
            // 'SELECT', but 'SL' and 'sl  ' both give NULL.
            PermissionNames.TryGetValue(s2, out resultValue);
            return resultValue;
        }
        /// <summary>
        /// Every key is four characters: two-letter codes are padded with two spaces, as in 'AL  '
        /// for ALTER and 'CO  ' for CONNECT, while codes such as 'CRTB' fill all four. The default
        /// comparer is ordinal and case-sensitive.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Auto-generated code requires an exception to policy")]
        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline", Justification = "Auto-generated code requires an exception to policy")]
        private static Dictionary<string, string> PermissionNames = new Dictionary<string, string>()
        {
            { "AL  ", "ALTER" },{ "ALAK", "ALTER ANY ASYMMETRIC KEY" },{ "ALAR", "ALTER ANY APPLICATION ROLE" },{ "ALAS", "ALTER ANY ASSEMBLY" },{ "ALCF", "ALTER ANY CERTIFICATE" },{ "ALDA", "ALTER ANY DATABASE AUDIT" },{ "ALDS", "ALTER ANY DATASPACE" },{ "ALED", "ALTER ANY DATABASE EVENT NOTIFICATION" },{ "ALFT", "ALTER ANY FULLTEXT CATALOG" },{ "ALMT", "ALTER ANY MESSAGE TYPE" },{ "ALRL", "ALTER ANY ROLE" },{ "ALRT", "ALTER ANY ROUTE" },{ "ALSB", "ALTER ANY REMOTE SERVICE BINDING" },{ "ALSC", "ALTER ANY CONTRACT" },{ "ALSK", "ALTER ANY SYMMETRIC KEY" },{ "ALSM", "ALTER ANY SCHEMA" },{ "ALSV", "ALTER ANY SERVICE" },{ "ALTG", "ALTER ANY DATABASE DDL TRIGGER" },{ "ALUS", "ALTER ANY USER" },{ "AUTH", "AUTHENTICATE" },{ "BADB", "BACKUP DATABASE" },{ "BALO", "BACKUP LOG" },{ "CL  ", "CONTROL" },{ "CO  ", "CONNECT" },{ "CORP", "CONNECT REPLICATION" },{ "CP  ", "CHECKPOINT" },{ "CRAG", "CREATE AGGREGATE" },{ "CRAK", "CREATE ASYMMETRIC KEY" },{ "CRAS", "CREATE ASSEMBLY" },{ "CRCF", "CREATE CERTIFICATE" },{ "CRDB", "CREATE DATABASE" },{ "CRDF", "CREATE DEFAULT" },{ "CRED", "CREATE DATABASE DDL EVENT NOTIFICATION" },{ "CRFN", "CREATE FUNCTION" },{ "CRFT", "CREATE FULLTEXT CATALOG" },{ "CRMT", "CREATE MESSAGE TYPE" },{ "CRPR", "CREATE PROCEDURE" },{ "CRQU", "CREATE QUEUE" },{ "CRRL", "CREATE ROLE" },{ "CRRT", "CREATE ROUTE" },{ "CRRU", "CREATE RULE" },{ "CRSB", "CREATE REMOTE SERVICE BINDING" },{ "CRSC", "CREATE CONTRACT" },{ "CRSK", "CREATE SYMMETRIC KEY" },{ "CRSM", "CREATE SCHEMA" },{ "CRSN", "CREATE SYNONYM" },{ "CRSO", "CREATE SEQUENCE" },{ "CRSV", "CREATE SERVICE" },{ "CRTB", "CREATE TABLE" },{ "CRTY", "CREATE TYPE" },{ "CRVW", "CREATE VIEW" },{ "CRXS", "CREATE XML SCHEMA COLLECTION" },{ "DL  ", "DELETE" },{ "EX  ", "EXECUTE" },{ "IM  ", "IMPERSONATE" },{ "IN  ", "INSERT" },{ "RC  ", "RECEIVE" },{ "RF  ", "REFERENCES" },{ "SL  ", "SELECT" },{ "SN  ", "SEND" },{ "SPLN", "SHOWPLAN" },{ "SUQN", "SUBSCRIBE QUERY NOTIFICATIONS" },{ "TO  ", "TAKE OWNERSHIP" },{ "UP  ", "UPDATE" },{ "VW  ", "VIEW DEFINITION" },{ "VWCT", "VIEW CHANGE TRACKING" },{ "VWDS", "VIEW DATABASE STATE" },{ "VWCK", "VIEW ANY COLUMN ENCRYPTION KEY DEFINITION" },{ "VWCM", "VIEW ANY COLUMN MASTER KEY DEFINITION" },
        };
    }
}
