/*
 * Registers the integration services in two ways. The inherited RegisterService calls map each
 * interface to an implementation, and the IIocModuleRegistration overload adds components to an
 * IoC container. Some registrations depend on named feature flags checked at call time, and a
 * disabled feature leaves that piece unregistered.
 */
using EnvDTE80;
using Devart.Shell;
using EnvDTE;
using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Services;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.SytaTor.SqlComplete.Integration.Text.Tagging;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Text.Tagging;

namespace ServiceRegistration
{
  class IntegratedServiceRegistrar : IntegratedServiceProvider, IIocModuleRegistration
  {
    public IntegratedServiceRegistrar(DTE2 dte)
      : base(dte, null)
    {
    }

    public override void Register()
    {
      if (ServiceManager.Features.IsAvailable("AddinNativeDocuments"))
        RegisterService<IDocumentService, Dev10DocumentService>();
      RegisterService<IWindowService, PackageWindowService>();
      RegisterService<IErrorListService, ErrorListService>();
      RegisterService<ITextEditorService, TextEditorServices.TextEditorService>();
      RegisterService<ICommandBarService, CommandBarService>();
      RegisterService<IEditorAdapterService, EditorAdapterService>();
      RegisterService<IVsPropertyBrowserService, VsPropertyBrowserService>();
      RegisterService<IOpenDocumentProvider, OpenDocumentProvider>();
      RegisterService<IVisualDataSource, VisualDataSource>();

      // The region tagger provider does not go through RegisterService. It is attached to the
      // editor's buffer tag aggregator factory, which is taken from the component model resolved
      // through the DTE.
      if (ServiceManager.Features.IsAvailable("OutlineRegions"))
        IBufferTagAggregatorFactoryServiceExtensions.RegisterTaggerProvider<RegionTaggerProvider>(ComponentModelResolver.GetService<SComponentModel, IComponentModel>(dte).GetService<IBufferTagAggregatorFactoryService>());
    }

    /// <summary>
    /// The first two registrations go to the shared ServiceManager container cast to a builder, not
    /// to the builder argument. Only the grid plugin manager is registered as a singleton.
    /// </summary>
    public void Register(IIocContainerBuilder builder)
    {
      IocContainerExtentions.Register<NativeTextHighlighter, INativeTextHighlighter>((IIocContainerBuilder)ServiceManager.Container);
      IocContainerExtentions.Register<EditorOptions, IEditorOptionsService>((IIocContainerBuilder)ServiceManager.Container);
      IocContainerExtentions.RegisterSingletone<QueryResultGridPluginManager, IQueryResultGridPluginManager>(builder);
      IocContainerExtentions.Register<QueryResultGridContainer, IQueryResultGridContainer>(builder);
    }
  }
}
