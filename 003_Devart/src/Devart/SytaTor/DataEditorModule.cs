using System;
using System.Runtime.InteropServices;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common.OptionGroup;
using DevExpress.Data.Helpers;
using Devart.SytaTor.DataEditor;

namespace Devart.SytaTor
{
	[Guid( "B412224F-E813-435A-BD94-C19D99DAF1E3" )]
	[Module( "B412224F-E813-435A-BD94-C19D99DAF1E3", false, Feature = "DataEditorModule" )]
	public class DataEditorModule : IModule, ICommandTarget
	{
		private CommandTargetHelper commandTargetHelper;

		public DataEditorModule( ) { }

		/// <summary>
		/// The command helper must exist before handlers are registered, and before any command
		/// call reaches this target.
		/// </summary>
		public virtual void Attach( )
		{
			commandTargetHelper = new CommandTargetHelper( );
			// With the add-in data viewer feature, the add-in handler set is registered instead of
			// the standard one. InitializeCommands makes the same choice, so both must agree.
			if( ServiceManager.Features.IsAvailable( "AddInDataViewer" ) )
				DataTableEditorControl.RegisterAddInCommandHandlers( commandTargetHelper );
			else
				DataTableEditorControl.RegisterCommandHandlers( commandTargetHelper );
			// Set the filter converter once the module is attached, so that later grid filters use
			// it.
			FilterHelperBase.CustomConverter = new FilterKindConverter( );
		}

		public virtual void Detach( ) 
		{		
		}

		public void Setup( )
		{
			ServiceManager.RegisterService<IDataViewService, DataViewService>();
		}

		/// <summary>
		/// Both command groups must be registered before commands are added to them.
		/// </summary>
		public virtual void InitializeCommands( )
		{
			ICommandService commandService = ServiceManager.Commands;
			Guid moduleId = this.GetType( ).GUID;
			commandService.RegisterCommandGroup( "DataEditor", moduleId );
			commandService.RegisterCommandGroup( "LobEditor", moduleId );

			// With the add-in viewer, only the ShowDataViewer command is added; otherwise the data
			// editor control registers its own command.
			if( ServiceManager.Features.IsAvailable( "AddInDataViewer" ) )
				commandService.AddCommand( "ShowDataViewer", "DataEditor", "View", DataEditorSR.ViewDataViewerAddInCmdText, DataEditorSR.ViewDataViewerAddInCmdToolTip, 911 );
			else
				DataTableEditorControl.DoInitializeDataEditorCommand( );
		
			// The last number passed to each command selects its image. Commands marked
			// Subscribing use that command behaviour, unlike the rest.
			commandService.AddCommand( "Open", "LobEditor", "LobEditor", DataEditorSR.LobEditorLoadCmdText, DataEditorSR.LobEditorLoadCmdToolTip, 0 );
			commandService.AddCommand( "Save", "LobEditor", "LobEditor", DataEditorSR.LobEditorSaveCmdText, DataEditorSR.LobEditorSaveCmdToolTip, 1, CommandBehaviour.Subscribing );
			commandService.AddCommand( "ClearAll", "LobEditor", "LobEditor", DataEditorSR.LobEditorClearCmdText, DataEditorSR.LobEditorClearCmdToolTip, 76, CommandBehaviour.Subscribing );
			commandService.AddCommand( "HexView", "LobEditor", "LobEditor", DataEditorSR.LobEditorHexViewCmdText, DataEditorSR.LobEditorHexViewCmdToolTip, 2206 );
			commandService.AddCommand( "TextView", "LobEditor", "LobEditor", DataEditorSR.LobEditorTextViewCmdText, DataEditorSR.LobEditorTextViewCmdToolTip, 2205 );
			commandService.AddCommand( "XmlView", "LobEditor", "LobEditor", DataEditorSR.LobEditorXmlViewCmdText, DataEditorSR.LobEditorXmlViewCmdToolTip, 2215 );
			commandService.AddCommand( "HtmlView", "LobEditor", "LobEditor", DataEditorSR.LobEditorHtmlViewCmdText, DataEditorSR.LobEditorHtmlViewCmdToolTip, 2222 );
			commandService.AddCommand( "RichTextView", "LobEditor", "LobEditor", DataEditorSR.LobEditorRichTextViewCmdText, DataEditorSR.LobEditorRichTextViewCmdToolTip, 2210 );
			commandService.AddCommand( "JsonView", "LobEditor", "LobEditor", DataEditorSR.LobEditorJsonViewCmdText, DataEditorSR.LobEditorJsonViewCmdToolTip, 2220 );
			// The spatial view is added only when its feature is available, so code that uses it
			// must allow for it being absent.
			if( ServiceManager.Features.IsAvailable( "LobViewerSpatial" ) )
				commandService.AddCommand( "SpatialView", "LobEditor", "LobEditor", DataEditorSR.LobEditorSpatialViewCmdText, DataEditorSR.LobEditorSpatialViewCmdToolTip, 2221 );
			commandService.AddCommand( "ImageView", "LobEditor", "LobEditor", DataEditorSR.LobEditorImageViewCmdText, DataEditorSR.LobEditorImageViewCmdToolTip, 2207 );
			commandService.AddCommand( "Scale", "LobEditor", "LobEditor", DataEditorSR.LobEditorScaleCmdText, DataEditorSR.LobEditorScaleCmdToolTip, 2217 );
			commandService.AddCommand( "Copy", "LobEditor", "LobEditor", DataEditorSR.LobEditorCopyCmdText, DataEditorSR.LobEditorCopyCmdToolTip, 6, CommandBehaviour.Subscribing );
			commandService.AddCommand( "Paste", "LobEditor", "LobEditor", DataEditorSR.LobEditorPasteCmdText, DataEditorSR.LobEditorPasteCmdToolTip, 7, CommandBehaviour.Subscribing );
			commandService.AddCommand( "Cut", "LobEditor", "LobEditor", DataEditorSR.LobEditorCutCmdText, DataEditorSR.LobEditorCutCmdToolTip, 5, CommandBehaviour.Subscribing );
			commandService.AddCommand( "ShowWhiteSpaces", "LobEditor", "LobEditor", DataEditorSR.LobEditorShowWhiteSpacesCmdText, DataEditorSR.LobEditorShowWhiteSpacesCmdToolTip, 213, CommandBehaviour.Subscribing );
			commandService.AddCommand( "WordWrap", "LobEditor", "LobEditor", DataEditorSR.LobEditorWordWrapCmdText, DataEditorSR.LobEditorWordWrapCmdTooltip, 212, CommandBehaviour.Subscribing );
			commandService.AddCommand( "PdfView", "LobEditor", "LobEditor", DataEditorSR.LobEditorPdfViewCmdText, DataEditorSR.LobEditorPdfViewCmdToolTip, 4006, CommandBehaviour.Subscribing );

		}

		public string ShortcutContext => string.Empty;

		/// <summary>
		/// These calls delegate to the helper, so they need Attach to have run first.
		/// </summary>
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update )
		{
			commandTargetHelper.RegisterCommandHandlers( commandName, commandGroup, invoke, update );
		}

		public CommandStatus UpdateCommand( ICommand command, object instance )
		{
			return commandTargetHelper.UpdateCommand( command, instance );
		}

		public CommandStatus InvokeCommand( ICommand command, object instance )
		{
			return commandTargetHelper.InvokeCommand( command, instance );
		}
	}
}
