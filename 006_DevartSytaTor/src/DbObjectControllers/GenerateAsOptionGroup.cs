using Devart.Shell.Common.OptionGroup;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers
{
    /// <summary>
    /// Specifies parameters of script generation.
    /// </summary>
    public class GenerateAsOptionGroup : OptionGroup
    {
        /// <summary>
        /// Each [Persistent] field keeps its value between sessions. These initial values apply
        /// only until the user changes them.
        /// </summary>
        [Persistent]
        public bool UseDelimiter = false;

        /// <summary>
        /// Gets or sets value of whether to ignore creation of indexes.
        /// </summary>
        [Persistent]
        public bool IgnoreIndexes = true;

        /// <summary>
        /// Gets or sets value of whether to ignore creation of statistics.
        /// </summary>
        [Persistent]
        public bool IgnoreStatistics = true;

        /// <summary>
        /// Gets or sets value of whether to ignore creation of full text search.
        /// </summary>
        [Persistent]
        public bool IgnoreFullTextSearch = true;

        /// <summary>
        /// Gets or sets value of whether to ignore creation of DML triggers.
        /// </summary>
        [Persistent]
        public bool IgnoreDMLTriggers = true;

        /// <summary>
        /// Gets or sets value of whether to include if-exists-statement for
        /// object-deletion.
        /// </summary>
        [Persistent]
        public bool IncludeIfExists = true;

        /// <summary>
        /// Gets or sets value of whether to include if-not-exists-statement for
        /// object-creation.
        /// </summary>
        [Persistent]
        public bool IncludeIfNotExists = true;

        /// <summary>
        /// Gets or sets value of whether to use schema name prefix.
        /// </summary>
        [Persistent]
        public bool UseSchemaNamePrefix = true;

        /// <summary>
        /// Gets or sets value of whether to use database name prefix.
        /// </summary>
        [Persistent]
        public bool UseDatabaseNamePrefix = true;

        /// <summary>
        /// Gets or sets value of whether to include among creatable objects
        /// also bodies, if supported.
        /// </summary>
        [Persistent]
        public bool IncludeBodies = true;

        /// <summary>
        /// Gets or sets value of whether to use CREATE OR REPLACE statemant
        /// for creation of objects, if it's supported.
        /// </summary>
        [Persistent]
        public bool UseCreateOrReplace = true;

    }
}
