/*
 * Registers the SSMS19 services of the add-in with the service manager and its IoC containers.
 * Register() adds the document and native editor services only when their features are available,
 * then a fixed list of window, error list, command bar, Object Explorer, property browser and
 * settings services. When outline regions or the debugger are enabled, it loads a package if the
 * shell reports it installed. It then adds taggers, glyph providers and format definitions to the
 * editor's MEF component model. Register(builder) fills the global container and the given
 * builder.
 */
using Devart.SytaTor.Integration.Editor;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Interop.Management;
using Devart.SytaTor.Integration.Interop.Management.UserSettings;
using Devart.SytaTor.Integration.Internal;
using Devart.SytaTor.Integration.Ssms;
using Devart.SytaTor.Integration.SSMS19.Contexts.Grid;
using Devart.SytaTor.Integration.SSMS2018.Text.Classification;
using Devart.SytaTor.Integration.SSMS2018.Text.Editor;
using Devart.SytaTor.Integration.SSMS2018.Text.Tagging;
using Devart.SytaTor.Integration.Text.Classification;
using Devart.SytaTor.Integration.Text.Editor;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.Shell;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using System;

namespace Devart.SytaTor.Integration.SSMS19
{
    class PackageIntegration : PackageIntegrationBase, IIocModuleRegistration
    {
        public PackageIntegration(DTE2 application, Guid guid)
            : base(application, guid, null)
        {
        }

        public override void Register()
        {
            // Feature names are checked as strings. The document and text editor services depend
            // on their features, while the services after them are registered every time.
            if (ServiceManager.Features.IsAvailable("AddinNativeDocuments"))
                RegisterService<IDocumentService, Dev10DocumentService>();

            if (ServiceManager.Features.IsAvailable("AddinNativeEditor"))
                RegisterService<ITextEditorService, SsmsTextEditorService>();

            RegisterService<IWindowService, WindowLayoutService>();
            RegisterService<IErrorListService, ErrorListService>();
            // The command bar service registered here has members that take no action, and its
            // collection is empty.
            RegisterService<ICommandBarService, CommandBarService>();
            RegisterService<IEditorAdapterService, VsEditorAdapterService>();
            RegisterService<IObjectExplorerDragDropHandler, ObjectExplorerDragDropHandler>();
            RegisterService<IObjectExplorerMenuHandler, ObjectExplorerMenuHandler>();
            RegisterService<IObjectExplorerNodeExtensionManager, ObjectExplorerNodeExtensionManager>();
            RegisterService<IUrnStringBuilder, UrnStringBuilder>();
            RegisterService<INodeExtensionProvider, NodeExtensionProvider>();
            RegisterService<IToolWindowManager, PackageToolWindowManager>();
            RegisterService<IVsPropertyBrowserService, VsPropertyBrowserService>();
            RegisterService<IVisualDataSource, VisualDataSource>();
            // A single type, SettingsProtector, serves both protector interfaces. Whether they
            // share one instance depends on RegisterService.
            RegisterService<IConnectionSettingsProtector, SettingsProtector>();
            RegisterService<IGlobalSettingsProtector, SettingsProtector>();

            // Either feature loads the package first, and the blocks for both features then
            // register into the same component model.
            if (ServiceManager.Features.IsAvailable("OutlineRegions") || ServiceManager.Features.IsAvailable("Debugger"))
            {
                IVsShell shell = ServiceProviderHelper.GetService<IVsShell>(dte);
                // The package is loaded only if the shell reports it installed.
                Guid packageGuid = new Guid("{c4bd7b83-0bee-4d92-9a7f-ae82563c12b1}");
                int installed;
                // IsPackageInstalled returns an HRESULT where 0 is S_OK, and installed is nonzero
                // when the package is present. The return value of LoadPackage is ignored, and the
                // registrations below run whether or not it loads.
                if (shell.IsPackageInstalled(ref packageGuid, out installed) == 0 && installed != 0)
                {
                    IVsPackage package;
                    shell.LoadPackage(ref packageGuid, out package);
                }

                if (ServiceManager.Features.IsAvailable("OutlineRegions"))
                {
                    // Adds the SqlComplete region tagger provider through the buffer tag
                    // aggregator factory taken from the MEF component model.
                    ServiceProviderHelper.GetService<SComponentModel, IComponentModel>(dte)
                        .GetService<IBufferTagAggregatorFactoryService>()
                        .RegisterTaggerProvider<Devart.SytaTor.SqlComplete.Integration.Text.Tagging.RegionTaggerProvider>();
                }

                if (ServiceManager.Features.IsAvailable("Debugger"))
                {
                    // The component model is fetched once here and reused for every debugger
                    // registration below.
                    IComponentModel componentModel = ServiceProviderHelper.GetService<SComponentModel, IComponentModel>(dte);

                    // The registrator wraps the text editor factory service and adds providers for
                    // debugger glyphs and for mouse handling in the glyph margin.
                    GlyphMarginExtensionsRegistrator registrator = new GlyphMarginExtensionsRegistrator(componentModel.GetService<ITextEditorFactoryService>());
                    registrator.RegisterGlyphFactoryProvider<DebuggerGlyphFactoryProvider>();
                    registrator.RegisterGlyphMouseProcessorProvider<DebuggerGlyphMouseProcessorProvider>();

                    IEditorFormatMapService formatMapService = componentModel.GetService<IEditorFormatMapService>();
                    // Stack frame and breakpoint marker formats are added as edit format
                    // definitions before the classification format and type that follow.
                    formatMapService.RegisterEditFormatDefinition<CurrentStackFrameMarkerFormatDefinition>();
                    formatMapService.RegisterEditFormatDefinition<TopStackFrameMarkerFormatDefinition>();
                    formatMapService.RegisterEditFormatDefinition<BreakpointMarkerFormatDefinition>();
                    formatMapService.RegisterEditFormatDefinition<DisabledBreakpointMarkerFormatDefinition>();
                    formatMapService.RegisterEditFormatDefinition<BreakpointClassificationFormatDefinition>();

                    // BreakpointClassificationFormatDefinition is registered both as an edit
                    // format definition and as a classification format. The type name
                    // breakpoint-foreground goes separately into the classification type registry.
                    componentModel.GetService<IClassificationFormatMapService>().RegisterClassificationFormat<BreakpointClassificationFormatDefinition>();
                    componentModel.GetService<IClassificationTypeRegistryService>().RegisterClassificationType("breakpoint-foreground");
                    // The glyph tagger is added per buffer, while the highlight and classification
                    // taggers below are view taggers.
                    componentModel.GetService<IBufferTagAggregatorFactoryService>().RegisterTaggerProvider<DebuggerGlyphTaggerProvider>();

                    IViewTagAggregatorFactoryService viewTagService = componentModel.GetService<IViewTagAggregatorFactoryService>();
                    viewTagService.RegisterViewTaggerProvider<DebuggerHighlightMarkerTaggerProvider>();
                    viewTagService.RegisterViewTaggerProvider<DebuggerClassificationTaggerProvider>();
                }
            }
        }

        /// <summary>
        /// Container registration. The explorer, highlighter and options services go into the
        /// global container, not the given builder; the query grid parts go into the builder. The
        /// program asks for the SQL documents' provider in a data provider's container, which
        /// falls back to the global one.
        /// </summary>
        public void Register(IIocContainerBuilder builder)
        {
            // The document provider, explorer and comparer are singletons in the global container.
            // The highlighter and options services use plain Register instead.
            ServiceManager.Container.RegisterSingletone<SqlDocumentProvider, IOpenDocumentProvider>();
            ServiceManager.Container.RegisterSingletone<ObjectExplorerHelper, IExplorerService>();
            ServiceManager.Container.RegisterSingletone<SqlConnectionStringComparer, IConnectionStringComparer>();
            ServiceManager.Container.Register<NativeTextHighlighter, INativeTextHighlighter>();
            ServiceManager.Container.Register<EditorOptionsService, IEditorOptionsService>();
            // The grid plugin manager is a singleton in the builder, while the grid container is
            // registered with plain Register.
            builder.RegisterSingletone<QueryResultGridPluginManager, IQueryResultGridPluginManager>();
            builder.Register<QueryResultGridContainer, IQueryResultGridContainer>();

            // Breakpoint support goes into the builder only with the Debugger feature, the same
            // feature that adds the debugger editor extensions in Register().
            if (ServiceManager.Features.IsAvailable("Debugger"))
                builder.Register<Dev10AddInEditorBreakpoints, IEditorBreakpoints>();
        }
    }
}
