#nullable disable
using Devart.SytaTor;
using Devart.SytaTor.DataImport.Strategies;
using Devart.SytaTor.DbObjectControllers;
using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
  [IocRegistration]
  public class IocModuleRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      // The schema-comparison script helper is registered only when that feature is available.
      if (ServiceManager.Features.IsAvailable("SchemaComparer"))
        builder.Register<DbObjectScriptGenerationHelper, IDbObjectScriptGenerationHelper>();
      builder.Register<DbObjectControllers.SqlServer.SqlServerScriptGenerator, ISqlScriptGenerator>();
      builder.Register<CommonTypeConverter, IProviderTypesMap>();
      // The summary describes the object it shows (a table's groups: columns, constraints, indexes, triggers).
      builder.Register<DbObjects.DbObjectDescriber, DbObjects.IDbObjectDescriber>();
      // Without the Dependencies feature no dependency extractor is registered, though the sorter
      // still is.
#if DEPENDENCY_EXTRACTOR // DependencyExtractorForSqlServer builds once the catalog queries (SqlMetadataSql) stand
      if (ServiceManager.Features.IsAvailable("Dependencies"))
        builder.Register<global::SytaTor.DbObjectControllers.SqlServer.Devart.Interops.DependencyExtractorForSqlServer, IDependencyExtractor>();
#endif
      builder.Register<DbObjectControllers.Internal.DependencySorter, IDependencySorter>();
      builder.Register<DbObjectControllers.Internal.DdlGenerator, IDdlGenerator>();
      // Import strategies are keyed by the name of the import option SynchronizeType, which 005's Import resolves: the
      // direct one for 0 (execute to the database, the option's default), the script one for ToFile and ToEditor.
      builder.Register<SqlServerDataImportDirectStrategy, IDataImportSynchronizationStrategy>(SynchronizeType.None.ToString());
      builder.Register<SqlServerDataImportFileStrategy, IDataImportSynchronizationStrategy>(SynchronizeType.ToFile.ToString());
      builder.Register<SqlServerDataImportFileStrategy, IDataImportSynchronizationStrategy>(SynchronizeType.ToEditor.ToString());
      builder.Register<SqlDmlGeneratorHelper, IDmlGeneratorHelper>();
      builder.Register<DbObjectControllers.SqlServer.SqlDmlGenerator, IDmlGenerator>();
      builder.Register<DmlParameters, DmlParameters>();
      // Callers pick the script builder by name.
      builder.Register<DbObjectControllers.Internal.ScriptBuilder, IScriptBuilder>("ScriptBuilder");
      // The value converter is registered as a single shared instance.
      builder.RegisterSingletone<DbObjectControllers.Internal.DbValueConverter, IDbValueConverter>();
    }
  }
}
