/*
 * SQL Server dependency record that adds a FunctionType string and exposes it by name through the
 * property-provider methods. Only the exact, case-sensitive name "FunctionType" is recognized; for
 * any other name GetProperty and SetProperty throw, while IsPropertySupported returns false. The
 * two constructors differ only in whether a type argument is passed to the base.
 */
using System;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers
{
    class SqlServerDependencyInfo : DbDependencyInfo, IPropertyProvider
    {
		private string _functionType;

        public string FunctionType
        {
            get {
                return _functionType;
            }
            set {
                _functionType = value;
            }
        }
  
        public SqlServerDependencyInfo(string name, string reason, string xmlDependencyString, bool dependent) : 
            base(name, reason, xmlDependencyString, dependent, null)
        {
        }

        public SqlServerDependencyInfo(string name, string reason, string xmlDependencyString, bool dependent, string type) : 
            base(name, reason, xmlDependencyString, dependent, type, null)
        {
        }

        public object  GetProperty(string name)
        {
            if (name == "FunctionType")
                return FunctionType;
            throw new System.ArgumentNullException();
        }

        public bool IsPropertySupported(string name)
        {
            if (name == "FunctionType")
                return true;
            // Unknown names return false, so callers can probe for support.
            return false;
        }

        public void  SetProperty(string name, object value)
        {
            if (name == "FunctionType")
            {
                // Stores the value's string form; a null value throws NullReferenceException here.
                FunctionType = value.ToString();
                return;
            }
            throw new System.ArgumentNullException();
        }
    }
}
