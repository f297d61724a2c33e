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
      // Without the Dependencies feature no dependency extractor is registered, though the sorter
      // still is.
      if (ServiceManager.Features.IsAvailable("Dependencies"))
        builder.Register<global::SytaTor.DbObjectControllers.SqlServer.Devart.Interops.DependencyExtractorForSqlServer, IDependencyExtractor>();
      builder.Register<DbObjectControllers.Internal.DependencySorter, IDependencySorter>();
      builder.Register<DbObjectControllers.Internal.DdlGenerator, IDdlGenerator>();
      // Import strategies are keyed by synchronize type name; AppendUpdate and Update share one
      // implementation.
      builder.Register<SqlServerDataImportDirectStrategy, IDataImportSynchronizationStrategy>(SynchronizeType.Append.ToString());
      builder.Register<ebUU.zb11, IDataImportSynchronizationStrategy>(SynchronizeType.AppendUpdate.ToString());
      builder.Register<ebUU.zb11, IDataImportSynchronizationStrategy>(SynchronizeType.Update.ToString());
      builder.Register<ebUU.vblV, ISourceObjectDecryptor>();
      builder.Register<SqlDmlGeneratorHelper, IDmlGeneratorHelper>();
      builder.Register<DbObjectControllers.SqlServer.SqlDmlGenerator, IDmlGenerator>();
      builder.Register<DmlParameters, DmlParameters>();
      // Two script builders share one interface, so callers pick one by name.
      builder.Register<DbObjectControllers.Internal.ScriptBuilder, IScriptBuilder>("ScriptBuilder");
      builder.Register<ebUU.GblY, IScriptBuilder>("SQLiteScriptBuilder");
      // The value converter is registered as a single shared instance.
      builder.RegisterSingletone<DbObjectControllers.Internal.DbValueConverter, IDbValueConverter>();
    }
  }
}
