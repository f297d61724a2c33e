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
        builder.Register<ebUU.Wbl8, IDbObjectScriptGenerationHelper>();
      builder.Register<ebUU.Vbl1, ISqlScriptGenerator>();
      builder.Register<ebUU.zbTk, IProviderTypesMap>();
      // Without the Dependencies feature no dependency extractor is registered, though the sorter
      // still is.
      if (ServiceManager.Features.IsAvailable("Dependencies"))
        builder.Register<ebUU.kbly, IDependencyExtractor>();
      builder.Register<ebUU.lbTz, IDependencySorter>();
      builder.Register<ebUU.vbTw, IDdlGenerator>();
      // Import strategies are keyed by synchronize type name; AppendUpdate and Update share one
      // implementation.
      builder.Register<SqlServerDataImportDirectStrategy, IDataImportSynchronizationStrategy>(SynchronizeType.Append.ToString());
      builder.Register<ebUU.zb11, IDataImportSynchronizationStrategy>(SynchronizeType.AppendUpdate.ToString());
      builder.Register<ebUU.zb11, IDataImportSynchronizationStrategy>(SynchronizeType.Update.ToString());
      builder.Register<ebUU.vblV, ISourceObjectDecryptor>();
      builder.Register<ebUU.Cb8M, IDmlGeneratorHelper>();
      builder.Register<ebUU.Kb8v, IDmlGenerator>();
      builder.Register<DmlParameters, DmlParameters>();
      // Two script builders share one interface, so callers pick one by name.
      builder.Register<ebUU.cbTF, IScriptBuilder>("ScriptBuilder");
      builder.Register<ebUU.GblY, IScriptBuilder>("SQLiteScriptBuilder");
      // The value converter is registered as a single shared instance.
      builder.RegisterSingletone<ebUU.lbT8, IDbValueConverter>();
    }
  }
}
