/*
 * Carries three copy settings as plain read-write properties over private fields: a source
 * database name and the flags IncludeData and DropIfExists. Setters store values as given, so a
 * null or empty name is not rejected here.
 */
namespace Devart.SytaTor.SchemaTools.CopyDatabase {
    class DatabaseCopyOptions {
        private string _SourceDatabase;
        private bool _IncludeData;
        private bool _DropIfExists;

        public string SourceDatabase {
            get {
                return _SourceDatabase;
            }
            set {
                _SourceDatabase = value;
            }
        }

        public bool IncludeData {
            get {
                return _IncludeData;
            }
            set {
                _IncludeData = value;
            }
        }

        public bool DropIfExists {
            get {
                return _DropIfExists;
            }
            set {
                _DropIfExists = value;
            }
        }
    }
}
