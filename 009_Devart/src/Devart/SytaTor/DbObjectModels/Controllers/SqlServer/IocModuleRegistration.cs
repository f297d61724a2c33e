/*
 * Registers the SQL Server snapshot serializer, the four CRUD script builders and the template
 * validator with the IoC container builder.
 */
namespace Devart.SytaTor.DbObjectModels.Controllers.SqlServer
{
    using Devart.Shell;
    using Devart.SytaTor.Snapshot;
    using Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer;
    using Devart.SytaTor.DbObjectModels.Controllers.Crud;
    using SnapshotRegistration;
    using TemplateValidation;
    
    
    [IocRegistration()]
    public class IocModuleRegistration : IIocModuleRegistration
    {
        
        public void Register(IIocContainerBuilder builder)
        {
            builder.Register<SqlSnapshotSerializer, ISnapshotObjectSerializer>();
            // All four builders share the IScriptBuilder contract, so each is registered under its
            // own name to tell them apart.
            builder.Register<InsertScriptBuilder, IScriptBuilder>("CRUD.InsertScriptBuilder");
            builder.Register<SelectScriptBuilder, IScriptBuilder>("CRUD.SelectScriptBuilder");
            builder.Register<UpdateScriptBuilder, IScriptBuilder>("CRUD.UpdateScriptBuilder");
            builder.Register<DeleteScriptBuilder, IScriptBuilder>("CRUD.DeleteScriptBuilder");
            // Registered through RegisterSingletone rather than Register, unlike every other
            // registration here.
            builder.RegisterSingletone<TemplateValidator, ITemplateValidator>();
        }
    }
}
