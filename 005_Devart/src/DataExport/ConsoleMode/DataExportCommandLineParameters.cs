namespace DataExport.ConsoleMode
{
    using System.Data.Common;
    using Devart.SytaTor;

    /// <summary>
    /// Represents the data export command line parameters.
    /// </summary>
    public class DataExportCommandLineParameters : ConnectableCommandLineParameters
    {
        /// <summary>
        /// Defaults to rolling back the transaction, so an instance whose error action is never set
        /// from the command line still has a defined failure behaviour.
        /// </summary>
        private ErrorAction errorAction = ErrorAction.RollbackTransaction;

        /// <summary>
        /// Gets or sets the template file.
        /// </summary>
        /// <value>The template file.</value>
        public string TemplateFile { get; set; }

        /// <summary>
        /// Gets or sets the output folder.
        /// </summary>
        /// <value>The output folder.</value>
        public string OutputFolder { get; set; }

        /// <summary>
        /// Gets or sets the source tables.
        /// </summary>
        /// <value>The source tables.</value>
        public string SourceTables { get; set; }

        /// <summary>
        /// Gets or sets the target table.
        /// </summary>
        /// <value>The target table.</value>
        public string TargetTable { get; set; }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        /// <value>The range.</value>
        public RangeType Range { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public int Length { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        /// <value>The start position.</value>
        public int Start { get; set; }

        /// <summary>
        /// Gets or sets the single file.
        /// </summary>
        /// <value>The single file.</value>
        public string SingleFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is single file.
        /// </summary>
        /// <value><c>true</c> if this instance is single file; otherwise, <c>false</c>.</value>
        public bool IsSingleFile { get; set; }

        /// <summary>
        /// Gets or sets the error action.
        /// </summary>
        /// <value>The error action.</value>
        public ErrorAction ErrorAction
        {
            // Plain pass-through to the field; the field exists only so the property can start
            // from the rollback default instead of the enum's zero value.
            get { return errorAction; }
            set { errorAction = value; } 
        }
    }
}
