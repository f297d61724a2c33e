/*
 * Maps service interfaces to their implementations for the editor integration. Register() adds
 * services through RegisterService and turns the document service and region outlining on or off
 * by feature flags. The IIocModuleRegistration overload adds the highlighter and editor options to
 * ServiceManager's global container, and the result-grid types to the builder it is given.
 */
using System;

using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Text.Tagging;

using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Services;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.SytaTor.SqlComplete.Integration.Text.Tagging;
using Devart.Shell;

using EnvDTE80;

namespace HostIntegration
{
    internal class PackageIntegration : Devart.SytaTor.Integration.PackageIntegrationBase, IIocModuleRegistration 
    {
        public PackageIntegration(DTE2 dte, Guid guid) : base(dte, guid, null)
        {
            
        }

        public override void Register()
        {
            // Dev10DocumentService is registered only when the "AddinNativeDocuments" feature is
            // available; otherwise this method registers no IDocumentService.
            if (ServiceManager.Features.IsAvailable("AddinNativeDocuments"))
            {
                RegisterService<IDocumentService, Dev10DocumentService>();
            }
            
		    RegisterService<IWindowService, PackageWindowService>();
		    RegisterService<IErrorListService, QtdC>();
		    RegisterService<ITextEditorService, Rt6x>();
		    RegisterService<ICommandBarService, ttdz>();
		    RegisterService<IEditorAdapterService, MtG7>();
            RegisterService<IVsPropertyBrowserService, VsPropertyBrowserService>();
		    RegisterService<IOpenDocumentProvider, ut62>();
            RegisterService<IVisualDataSource, ut63>();

            // When "OutlineRegions" is available, RegionTaggerProvider is added to the buffer tag
            // aggregator factory service, which comes from the component model reached through
            // dte.
            if (ServiceManager.Features.IsAvailable("OutlineRegions"))
            {
                IBufferTagAggregatorFactoryServiceExtensions.RegisterTaggerProvider<RegionTaggerProvider>(
                    ftGh.ltGx<SComponentModel, IComponentModel>(dte).GetService<IBufferTagAggregatorFactoryService>());
            }
        }

        /// <summary>
        /// The first two registrations go to ServiceManager.Container cast to IIocContainerBuilder,
        /// not to the builder argument.
        /// </summary>
        public void Register(IIocContainerBuilder builder)
        {
            ((IIocContainerBuilder)ServiceManager.Container).Register<DtGl, INativeTextHighlighter>();
            ((IIocContainerBuilder)ServiceManager.Container).Register<Htdq, IEditorOptionsService>();

            // The plugin manager is registered through RegisterSingletone, and the grid container
            // through plain Register.
            builder.RegisterSingletone<it6L, IQueryResultGridPluginManager>();
            
            builder.Register<Stdv, IQueryResultGridContainer>();
        }
    }
    
}
