/*
 * Holds the SQL Server schema-export settings as attributed, persisted fields and properties, and
 * turns them into schema comparison options for script generation. The abstract group's
 * constructor builds a table that maps export option names to actions writing one or more
 * comparison options, most of them negated (ScriptX becomes IgnoreX). CreateComparisonOptions
 * resolves an options object through the SQL provider's container, registers an extra group of
 * three values, and then replays every table entry with the group's current values. The generic
 * controller sits between an options editor and such a group: it forces some values to false and
 * disables them on Azure, offers a dialog for InsertCommit, and cascades dependent values when one
 * is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Devart.Common;
using Devart.SytaTor.Compare;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

namespace Devart.SytaTor.SqlServer
{
    /// <summary>
    /// Declares the "Common" and "Tables" categories that the Category attributes on the members
    /// below refer to.
    /// </summary>
    [CategoryInfo("Common", typeof(MsSqlSR), "SchemaComparison_CategoryCommon", -1, 0)]
    [CategoryInfo("Tables", typeof(MsSqlSR), "CategoryTablesViews", -1, 1)]
    internal abstract class SqlSchemaExportOptionGroup : SchemaExportOptionGroup
    {
        /// <summary>
        /// Keys are option names of this group, read back through GetValue in
        /// CreateComparisonOptions; each action writes to the target group. Add throws on a
        /// duplicate key, so every key must be unique. Entries that cast with (bool) throw if the
        /// stored value is not a bool.
        /// </summary>
        private readonly Dictionary<string, Action<object, IOptionGroup>> optionsMapping = new Dictionary<string, Action<object, IOptionGroup>>();

        /// <summary>
        /// Resolved once at construction for the SQL provider and used later to reach the
        /// comparison service.
        /// </summary>
        private readonly IIocContainer container;

        private readonly SimpleOptionGroup additionalOptionGroup = new SimpleOptionGroup();

        /// <summary>
        /// Only the exact value "SqlServerGenerateScriptAs" makes CreateComparisonOptions copy this
        /// group's values into the extra group. The empty default takes the all-false branch.
        /// </summary>
        protected string optionGroup = string.Empty;

        public SqlSchemaExportOptionGroup()
        {
            container = ServiceManager.GetContainer(Constants.SqlProviderId);

            optionsMapping.Add("UseSubSchemaNamePrefix",
                (value, group) => group.SetValue("UseSubSchemaNamePrefix", value));
            optionsMapping.Add("ScriptCollations",
                (value, group) => group.SetValue("IgnoreCollations", !(bool) value));
            optionsMapping.Add("ScriptExtendedProperties",
                (value, group) => group.SetValue("IgnoreDatabaseObjectExtendedProperties", !(bool) value));
            optionsMapping.Add("ScriptStatistics",
                (value, group) => group.SetValue("IgnoreStatistics", !(bool) value));
            optionsMapping.Add("ScriptDMLTriggers",
                (value, group) =>
                {
                    // A single export flag drives two comparison flags, and both get the same
                    // negated value.
                    group.SetValue("IgnoreTableDMLTriggers", !(bool) value);
                    group.SetValue("IgnoreInsteadOfTriggers", !(bool) value);
                });
            optionsMapping.Add("ScriptAuthorization",
                (value, group) => group.SetValue("IgnoreAuthorization", !(bool) value));
            optionsMapping.Add("ScriptPermissions",
                (value, group) => group.SetValue("IgnorePermissions", !(bool) value));
            optionsMapping.Add("ScriptDefaultConstraints",
                (value, group) => group.SetValue("IgnoreDefaultConstraints", !(bool) value));
            optionsMapping.Add("GenerateComments",
                (value, group) =>
                {
                    // ExcludeComments gets the negation, while IncludePrintComments below gets the
                    // boxed value unchanged. GenerateComments = true therefore gives
                    // ExcludeComments = false and IncludePrintComments = true.
                    group.SetValue("ExcludeComments", !(bool) value);
                    group.SetValue("IncludePrintComments", value);
                });
            // This entry and the next two pass the value through without a cast, so they do not
            // throw on a non-bool value.
            optionsMapping.Add("ScriptUseDatabase", (value, group) => group.SetValue("IncludeUseDatabase", value));
            optionsMapping.Add("ScriptCreateDatabase", (value, group) => group.SetValue("ScriptCreateDatabase", value));
            optionsMapping.Add("CheckObjectExistence", (value, group) => group.SetValue("CheckObjectExistence", value));
            optionsMapping.Add("ScriptCheckConstraints",
                (value, group) => group.SetValue("IgnoreCheckConstraints", !(bool) value));
            optionsMapping.Add("ScriptChangeTracking",
                (value, group) => group.SetValue("IgnoreChangeTracking", !(bool) value));
            optionsMapping.Add("ScriptDataCompression",
                (value, group) => group.SetValue("IgnoreDataCompression", !(bool) value));
            optionsMapping.Add("ScriptForeignKeys",
                (value, group) => group.SetValue("IgnoreForeignKeys", !(bool) value));
            optionsMapping.Add("ScriptFullTextSearch",
                (value, group) => group.SetValue("IgnoreFullTextSearch", !(bool) value));
            optionsMapping.Add("ScriptIndexes", (value, group) => group.SetValue("IgnoreIndexes", !(bool) value));
            optionsMapping.Add("ScriptPrimaryKeys", (value, group) => group.SetValue("IgnorePrimaryKeys", !(bool) value));
            optionsMapping.Add("ScriptUniqueKeys", (value, group) => group.SetValue("IgnoreUniqueKeys", !(bool) value));

            // Unlike the pass-through entries above, this one unboxes the value, so a non-bool
            // value throws here.
            optionsMapping.Add("UseCreateOrAlter", (value, group) => group.SetValue("UseCreateOrAlter", (bool)value));
        }

        /// <summary>
        /// The ScriptCreateDatabase setter forces this field to true. The controller also reports
        /// it as false and disabled on Azure.
        /// </summary>
        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptUseDatabase")]
        [DefaultValue(true)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptUseDatabaseDescription")]
        [Persistent]
        public bool ScriptUseDatabase = true;

        /// <summary>
        /// The controller reads the "IsSqlAzure" property from this object. A null value counts as
        /// not Azure.
        /// </summary>
        public IServerInformation ServerInformation { get; set; }

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptCreateDatabase")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptCreateDatabaseDescription")]
        [Persistent]
        public bool ScriptCreateDatabase
        {
            get { return scriptCreateDatabase; }
            // Turning the option on also forces ScriptUseDatabase on. Turning it off leaves
            // ScriptUseDatabase as it was.
            set
            {
                scriptCreateDatabase = value;
                if (scriptCreateDatabase)
                    ScriptUseDatabase = true;
            }
        }

        [Name(typeof(MsSqlSR), "SchemaExport_CheckObjectExistence")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaSynchronizationOption_CheckObjectExistence")]
        [Persistent]
        public bool CheckObjectExistence = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_IncludeSystemConstraintNames")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_IncludeSystemConstraintNamesDescription")]
        public bool IncludeSystemConstraintNames = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_UseSubSchemaNamePrefix")]
        [DefaultValue(true)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_UseSubSchemaNamePrefixDescription")]
        [Persistent]
        public bool UseSubSchemaNamePrefix = true;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptCollations")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptCollationsDescription")]
        [Persistent]
        public bool ScriptCollations = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptAuthorization")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptAuthorizationDescription")]
        [Persistent]
        public bool ScriptAuthorization = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptExtendedProperties")]
        [DefaultValue(true)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptExtendedPropertiesDescription")]
        [Persistent]
        public bool ScriptExtendedProperties = true;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptStatistics")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptStatisticsDescription")]
        [Persistent]
        public bool ScriptStatistics = false;

        /// <summary>
        /// Has no entry in optionsMapping, so CreateComparisonOptions does not pass it on. The
        /// controller forces it to false on Azure.
        /// </summary>
        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptLogins")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptLoginsDescription")]
        [Persistent]
        public bool ScriptLogins = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptPermissions")]
        [DefaultValue(false)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptPermissionsDescription")]
        [Persistent]
        public bool ScriptPermissions = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptDefaultConstraints")]
        [DefaultValue(true)]
        [Category("Common")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptDefaultConstraintsDescription")]
        [Persistent]
        public bool ScriptDefaultConstraints = true;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptCheckConstraints")]
        [DefaultValue(true)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptCheckConstraintsDescription")]
        [Persistent]
        public bool ScriptCheckConstraints = true;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptChangeTracking")]
        [DefaultValue(false)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptChangeTrackingDescription")]
        [Persistent]
        public bool ScriptChangeTracking = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptDataCompression")]
        [DefaultValue(false)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptDataCompressionDescription")]
        [Persistent]
        public bool ScriptDataCompression = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptDMLTriggers")]
        [DefaultValue(false)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptDMLTriggersDescription")]
        [Persistent]
        public bool ScriptDMLTriggers = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptForeignKeys")]
        [DefaultValue(true)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptForeignKeysDescription")]
        [Persistent]
        public bool ScriptForeignKeys = true;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptFullTextSearch")]
        [DefaultValue(false)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptFullTextSearchDescription")]
        [Persistent]
        public bool ScriptFullTextSearch = false;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptIndexes")]
        [DefaultValue(true)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptIndexesDescription")]
        [Persistent]
        public bool ScriptIndexes = true;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptPrimaryKeys")]
        [DefaultValue(true)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptPrimaryKeysDescription")]
        [Persistent]
        public bool ScriptPrimaryKeys = true;

        [StringResource(typeof(MsSqlSR), "SchemaExport_ScriptUniqueKeys")]
        [DefaultValue(true)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_ScriptUniqueKeysDescription")]
        [Persistent]
        public bool ScriptUniqueKeys = true;

        [StringResource(typeof(MsSqlSR), "SchemaComparison_DecryptEncryptedObjects")]
        [DefaultValue(false)]
        [Category("Tables")]
        [FullDescription(typeof(MsSqlSR), "SchemaComparison_DecryptEncryptedObjectsDescription")]
        [Persistent]
        public bool DecryptEncryptedObjects = false;

        [DefaultValue(false)]
        [StringResource(typeof(MsSqlSR), "SchemaExport_EnforceColumnList")]
        [FullDescription(typeof(MsSqlSR), "SchemaExport_EnforceColumnListDescription")]
        [Category("Tables")]
        [Persistent]
        public bool EnforceColumnList = false;

        /// <summary>
        /// Whatever is stored here, GetValue answers false for this name, and IsOptionSupported
        /// reports the name as supported.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool UseSchemaNamePrefix { get; set; }

        [DefaultValue(false)]
        [Persistent]
        public bool WriteLog = false;

        [DefaultValue("ScriptGeneration.log")]
        [Persistent]
        public string LogFileName = "ScriptGeneration.log";

        private bool scriptCreateDatabase = false;
        /// <summary>
        /// Backing store for SelectWithNoFromClauseComment, which starts as true.
        /// </summary>
        private bool field = true;

        [DefaultValue(ErrorHandlingMode.ContinueOnErrors)]
        [Persistent]
        public ErrorHandlingMode ErrorHandlingMode = ErrorHandlingMode.ContinueOnErrors;

        /// <summary>
        /// Feeds two comparison flags through optionsMapping: ExcludeComments, inverted, and
        /// IncludePrintComments, as is.
        /// </summary>
        [DefaultValue(true)]
        [StringResource(typeof(SR), "DdlOption_GenerateComments")]
        [FullDescription(typeof(SR), "DdlOptionDescription_GenerateComments")]
        [Category("Common")]
        [Persistent]
        public bool GenerateComments { get; set; }

        [DefaultValue(true)]
        [Persistent]
        public bool SelectWithNoFromClauseComment
        {
            get { return field; }
            set { field = value; }
        }

        /// <summary>
        /// In the controller this option is disabled while DropKeys is true, and setting DropKeys
        /// to true forces it on.
        /// </summary>
        [Name(typeof(CompareSR), "DataSynchronizationOptions_DisableForeignKeys")]
        [DefaultValue(false)]
        [Category("Tables")]
        [FullDescription(typeof(CompareSR), "DataSynchronizationOptionDesc_DisableForeignKeys")]
        [Persistent]
        public bool DisableForeignKeys { get; set; } = false;

        [Name(typeof(CompareSR), "DataSynchronizationOptions_DropKeys")]
        [DefaultValue(false)]
        [Category("Tables")]
        [FullDescription(typeof(CompareSR), "DataSynchronizationOptionDesc_DropKeys")]
        [Persistent]
        public bool DropKeys { get; set; }

        [DefaultValue(true)]
        [Category("Common")]
        [Persistent]
        public bool GenerateScriptHeader { get; set; }

        /// <summary>
        /// Hidden from the property grid but still persisted, and passed through the mapping as
        /// UseCreateOrAlter.
        /// </summary>
        [DefaultValue(true)]
        [Category("Common")]
        [Persistent]
        [Browsable(false)]
        public bool UseCreateOrAlter { get; set; }

        /// <summary>
        /// Builds comparison options in a fixed order: resolve the options object, clear
        /// IncludeSetNoExec, register the extra group, then apply every mapping entry. The extra
        /// group is registered before the mapping loop runs.
        /// </summary>
        public override ISchemaComparisonOptions CreateComparisonOptions()
        {
            IComparisonService comparisonService = container.Resolve<IComparisonService>();
            ISchemaComparisonOptions options = comparisonService.Container.Resolve<ISchemaComparisonOptions>();

            // No mapping entry writes IncludeSetNoExec, so it stays false in the result.
            options.SetValue("IncludeSetNoExec", false);

            SimpleOptionGroup group = new SimpleOptionGroup();
            // Only on the generate-as page do the three extra options take values from this
            // group's fields. Otherwise all three are false, so creating the database, dropping
            // keys and disabling foreign keys stay off.
            if (optionGroup == "SqlServerGenerateScriptAs")
            {
                group.AddOption("ScriptCreateDatabase", ScriptCreateDatabase);
                group.AddOption("DropKeys", ScriptForeignKeys);
                group.AddOption("DisableForeignKeys", ScriptUniqueKeys);
            }
            else
            {
                group.AddOption("ScriptCreateDatabase", false);
                group.AddOption("DropKeys", false);
                group.AddOption("DisableForeignKeys", false);
            }

            options.RegisterOptionGroup(group);

            // Each target name is written by only one entry, so the order in which the dictionary
            // is enumerated does not change the result.
            foreach (var option in optionsMapping)
            {
                // Reads through this class's GetValue rather than the controller's, so the Azure
                // overrides applied by the controller do not take effect here.
                option.Value.Invoke(GetValue(option.Key), options);
            }

            return options;
        }

        /// <summary>
        /// Answers false for UseSchemaNamePrefix whatever the property holds. All other names are
        /// left to the base class.
        /// </summary>
        public override object GetValue(string optionName)
        {
            if (optionName == "UseSchemaNamePrefix")
                return false;
            return base.GetValue(optionName);
        }

        /// <summary>
        /// Declares UseSchemaNamePrefix as supported so that callers query it and get the fixed
        /// false from GetValue.
        /// </summary>
        public override bool IsOptionSupported(string optionName)
        {
            if (optionName == "UseSchemaNamePrefix")
                return true;
            return base.IsOptionSupported(optionName);
        }

        public abstract object Clone();
    }

    /// <summary>
    /// T is the group type checked for Azure. Each Azure test casts the group to T and reads
    /// IsSqlAzure from its ServerInformation, treating a null ServerInformation as false.
    /// </summary>
    internal class SqlSchemaExportOptionGroupController<T> : IOptionGroupController where T : SqlSchemaExportOptionGroup
    {
        /// <summary>
        /// Only InsertCommit has an editor. On OK the dialog turns InsertCommit on, stores the
        /// entered InsertCommitAfter value and returns true. Cancel, or any other name, returns
        /// false and changes nothing.
        /// </summary>
        public bool Edit(object context, IOptionGroup group, string name, IList<string> optionsToRefresh)
        {
            if (name == "InsertCommit")
            {
                // The dialog opens showing the current InsertCommitAfter value, and the using
                // block disposes it after it closes.
                using (var valueEditor = new CustomValueEditor(GetValue(context, group, "InsertCommitAfter"), DbStringsRes.DataOption_InsertCommitAfter))
                {
                    // A value of zero is not accepted, so InsertCommitAfter never becomes 0
                    // through this dialog.
                    valueEditor.AllowZeroValue = false;
                    if (valueEditor.ShowDialog(ServiceManager.Windows.DialogOwner) == DialogResult.OK)
                    {
                        group.SetValue("InsertCommit", true);
                        group.SetValue("InsertCommitAfter", valueEditor.Result);
                        return true;
                    }
                }
            }
            return false;
        }

        public object GetDefaultValue(object context, IOptionGroup group, string name)
        {
            // Delegates to the group for every name, with no Azure adjustment.
            return group.GetDefaultValue(name);
        }

        public string GetDescription(object context, IOptionGroup group, string name)
        {
            // Returns null for every name, as does GetName below.
            return null;
        }

        public string GetDisplayText(object context, IOptionGroup group, string name)
        {
            // Builds the InsertCommit label from InsertCommitAfter, read through this controller's
            // GetValue.
            if (name == "InsertCommit")
                return string.Format(DbStringsRes.DataOption_InsertCommit, GetValue(context, group, "InsertCommitAfter"));
            return null;
        }

        public string GetName(object context, IOptionGroup group, string name)
        {
            return null;
        }

        /// <summary>
        /// Reports the stored value, except on Azure, where six options read as false. The stored
        /// values are not changed. For example, ScriptLogins stored as true reads as false on Azure
        /// and as true elsewhere.
        /// </summary>
        public object GetValue(object context, IOptionGroup group, string name)
        {
            bool isSqlAzure = group.ReturnIfImplements<T, bool>(sqlGroup =>
                sqlGroup.ServerInformation != null && (bool)sqlGroup.ServerInformation.GetProperty("IsSqlAzure"), false);
              
            if (isSqlAzure)
            {
               if (name == "ScriptUseDatabase" || name == "ScriptExtendedProperties" ||
                    name == "ScriptLogins" || name == "ScriptChangeTracking" ||
                    name == "ScriptDataCompression" || name == "ScriptFullTextSearch")
                {
                    return false;
                }
            }
            return group.GetValue(name);
        }

        public bool HasSpecialEditor(object context, IOptionGroup group, string name)
        {
            // Matches Edit: InsertCommit is the only name with a dialog.
            if (name == "InsertCommit")
                return true;
            return false;
        }

        /// <summary>
        /// Decides whether the editor lets the user change an option. The rules depend on Azure and
        /// on the values of related options.
        /// </summary>
        public bool IsEnabled(object context, IOptionGroup group, string name)
        {
            switch (name)
            {
                // ScriptUseDatabase is locked while ScriptCreateDatabase is true, because that
                // setter already forces it on. It is also locked on Azure. For example, with
                // ScriptCreateDatabase true on a non-Azure server this returns false.
                case "ScriptUseDatabase":
                    bool isSqlAzure = group.ReturnIfImplements<T, bool>(sqlGroup =>
                        sqlGroup.ServerInformation != null && (bool)sqlGroup.ServerInformation.GetProperty("IsSqlAzure"), false);
                    return !(bool) GetValue(context, group, "ScriptCreateDatabase") && !isSqlAzure;
                // These cases fall through to one shared rule: they are enabled only when the
                // server is not Azure.
                case "ScriptCreateDatabase":
                case "ScriptExtendedProperties":
                case "ScriptLogins":
                case "ScriptChangeTracking":
                case "ScriptDataCompression":
                case "ScriptFullTextSearch":
                    return !group.ReturnIfImplements<T, bool>(sqlGroup =>
                        sqlGroup.ServerInformation != null && (bool)sqlGroup.ServerInformation.GetProperty("IsSqlAzure"), false);
                // Locked while DropKeys is true, because SetValue forces it on in that case.
                case "DisableForeignKeys":
                    return !(bool)GetValue(context, group, "DropKeys");
            }
            // Names not listed above are always enabled.
            return true;
        }

        public bool IsVisible(object context, IOptionGroup group, string name)
        {
            // Identifies the generate-as page by comparing the group's ToString result with a
            // resource string. On that page the three creation and key options are hidden.
            if (group.ToString() == MsSqlSR.SqlGenerateScriptAsOptionPage)
            {
                if(name == "ScriptCreateDatabase" || name == "DisableForeignKeys" || name == "DropKeys")
                    return false;
            }
            return true;
        }

        public bool OnValueChanging(object context, IOptionGroup group, string name, object newValue, IList<string> optionsToRefresh)
        {
            // Accepts every change, so SetValue is never vetoed.
            return true;
        }

        /// <summary>
        /// Writes the value first, then cascades. The cascades fire only when a value becomes true,
        /// so turning an option off leaves its dependent option unchanged. For ScriptForeignKeys
        /// and DropKeys, a non-bool value throws when it is cast.
        /// </summary>
        public bool SetValue(object context, IOptionGroup group, string name, object value, IList<string> optionsToRefresh)
        {
            group.SetValue(name, value);

            if (name == "ScriptForeignKeys" && (bool)value)
            {
                // Scripting foreign keys turns on primary keys as well, and the change is queued
                // for refresh when a refresh list is supplied.
                group.SetValue("ScriptPrimaryKeys", true);
                optionsToRefresh?.Add("ScriptPrimaryKeys");
            }

            if (name == "DropKeys" && (bool)value)
            {
                // Dropping keys turns on DisableForeignKeys. That option is disabled in IsEnabled
                // while DropKeys stays true.
                group.SetValue("DisableForeignKeys", true);
                optionsToRefresh?.Add("DisableForeignKeys");
            }

            if (optionsToRefresh != null)
            {
                // No value is written to ScriptUseDatabase here. It is only queued for refresh,
                // because IsEnabled ties its state to ScriptCreateDatabase.
                if (name == "ScriptCreateDatabase")
                {
                    optionsToRefresh.Add("ScriptUseDatabase");
                }
            }

            return true;
        }
    }
}
