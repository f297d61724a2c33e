/*
 * Defines the persisted option group for the execution history feature: whether executed queries
 * are stored, the store and available intervals, the maximum script size, the storage folder and
 * the initial time interval. SetDefaults and the property initializer both compute the default
 * storage folder.
 */
using System;
using System.ComponentModel;
using System.IO;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.OptionGroup;
using ExecutionHistory;

namespace Devart.SytaTor.ExecutionHistory
{
    [OptionGroup(Name = "ExecutionHistoryOptions", Feature = "ExecutionHistory")]
    [CategoryInfo("General", typeof(GlossaryRes), nameof(GlossaryRes.General), -1, 18)]
    internal class ExecutionHistoryOptionGroup : OptionGroup, IExecutionHistoryOptions
    {
        #region Private methods

        /// <summary>
        /// Swaps the expanded %APPDATA% path for the literal "%appdata%" token, so an AppData
        /// directory under the roaming folder becomes
        /// "%appdata%\&lt;subfolder&gt;\ExecutedQueries".
        /// </summary>
        private static string GetDefaultFolderToStore()
        {
            var appDataFolder = ServiceManager.Shell.GetDirectory(ShellDirectoryType.AppData)
                                              .Replace(Environment.ExpandEnvironmentVariables("%APPDATA%"), "%appdata%");

            return Path.Combine(appDataFolder, "ExecutedQueries");
        }

        #endregion

        #region OptionGroup Members

        public override void SetDefaults()
        {
            base.SetDefaults();
            // Set after base.SetDefaults because this property has no DefaultValue attribute; its
            // default is computed at runtime.
            this.FolderToStore = GetDefaultFolderToStore();
        }

        #endregion

        [Persistent]
        [DefaultValue(true)]
        [Category("General")]
        public bool StoreExecutedQueries { get; set; } = true;

        [Persistent]
        [DefaultValue(60)]
        [Category("General")]
        public int StoreInterval { get; set; } = 60;

        /// <summary>
        /// The only setting here without a Category attribute.
        /// </summary>
        [Persistent]
        [DefaultValue(60)]
        public int AvailableInterval { get; set; } = 60;

        [Persistent]
        [Category("General")]
        [DefaultValue(1024)]
        public int MaxScriptSizeToStore { get; set; } = 1024;

        [Persistent]
        [Category("General")]
        public string FolderToStore { get; set; } = GetDefaultFolderToStore();

        [Category("General")]
        [DefaultValue(HistoryTimeInterval.Week)]
        [Persistent]
        public HistoryTimeInterval InitialTimeInterval { get; set; } = HistoryTimeInterval.Week;
    }
}
