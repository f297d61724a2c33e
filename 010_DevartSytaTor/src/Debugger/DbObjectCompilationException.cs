/*
 * Builds a compilation exception for a database object, using the caller's error text when it is
 * non-empty and otherwise formatting a default message resource with the object's full name.
 */
using System;
using System.Globalization;
using Devart.Common;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor.Debugger
{
    public class DbObjectCompilationException : DbObjectCompilationExceptionBase
    {
        /// <summary>
        /// dbObject must be non-null even when errorText is given, because FullName is read while
        /// the base constructor arguments are built.
        /// </summary>
        public DbObjectCompilationException(IDbObject dbObject, ErrorCategory errorType, string errorText, Exception innerException)
            : base(dbObject, errorType, GetCompilationExeptionText(errorText, dbObject.FullName), innerException)
        {
        }

        protected static string GetCompilationExeptionText(string customErrorText, string objectFullName)
        {
            if (!string.IsNullOrEmpty(customErrorText))
                return customErrorText;
            
            return string.Format(CultureInfo.CurrentCulture, DbErrorsRes.DbObject_DefaultCompileError, objectFullName);
        }
    }

}
