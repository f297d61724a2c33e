/*
 * Gives the SQL Server warning rules a shared base: each rule is a Castle DynamicProxy interceptor
 * whose Intercept receives the calls made during a script visit. It also holds a schema object
 * name converter, resolved from the provider's container on first use.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using Castle.DynamicProxy;
    using Devart.SytaTor;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.Shell;

    internal class BaseRule : Devart.SytaTor.ExecutionListener.ExecutionWarnings.BaseRule, IInterceptor
    {
        private Lazy<ISchemaObjectNameConverter> schemaObjectNameConverter;

        public BaseRule(IParsingContext context)
            : base(context)
        {
            // Lazy defers the container lookup until SchemaObjectNameConverter is first read, so a
            // rule that never reads it never resolves it.
            schemaObjectNameConverter = new Lazy<ISchemaObjectNameConverter>(CreateSchemaObjectNameConverter);
        }

        protected ISchemaObjectNameConverter SchemaObjectNameConverter => schemaObjectNameConverter.Value;

        /// <summary>
        /// Does nothing here; the derived rules call it first and then inspect the invocation
        /// themselves.
        /// </summary>
        public virtual void Intercept(IInvocation invocation)
        {
        }

        private ISchemaObjectNameConverter CreateSchemaObjectNameConverter()
        {
            return ServiceManager.GetContainer(Context.ProviderId).Resolve<ISchemaObjectNameConverter>();
        }
    }
}
