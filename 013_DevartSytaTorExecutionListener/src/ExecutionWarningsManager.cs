/*
 * Checks a script just before it runs and asks the user whether to go ahead when a rule matches.
 * BeforeExecution skips cancelled or oversized scripts, builds a ParsingContext from the
 * arguments, the cached ExecutionWarningsOptions group and the connection category service, and
 * runs a provider-specific parser. Category add and remove events are copied into the options
 * group, and changes to that group reset the cached options.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.SytaTor.SqlComplete;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;


namespace Devart.SytaTor.ExecutionListener
{
	/// <summary>
	/// Static holder for a help keyword string; the private constructor keeps it from being
	/// instantiated.
	/// </summary>
	sealed class HelpKeywords
	{
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private HelpKeywords() : base()
		{
		}

		public static readonly string OptionsNotifications = 
			"Devart.SytaTor.Options.Notifications";
	}

	class ExecutionWarningsManager : IExecutionWarningsManager, IExecutionListener, IDisposable
	{
		bool mDisposed;
		/// <summary>
		/// ResettableLazy lets OnOptionsChanged drop the cached group, so the next Options read
		/// calls OnGetExecutionWarningsOptions again.
		/// </summary>
		ResettableLazy<IExecutionWarningsOptions> mExecutionWarningsOptions;
		/// <summary>
		/// The parameterless constructor defers the ServiceManager lookup to first use; the
		/// five-argument constructor just wraps the instance it was given.
		/// </summary>
		Lazy<IConnectionCategoryService> mConnectionCategoryService;

		private IOptionService _optionService;
		private IMessageService _messageService;
		private ICategoryService _categoryService;
		IOptionService OptionService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _optionService;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_optionService = value;
			}
		}
		IMessageService MessageService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _messageService;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_messageService = value;
			}
		}
		ICategoryService CategoryService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _categoryService;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_categoryService = value;
			}
		}

		IConnectionCategoryService ConnectionCategoryService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mConnectionCategoryService.Value;
			}
		}


		/// <summary>
		/// Assigned by whichever public constructor chained to the private one, after that
		/// constructor has run; readonly, so it is fixed for the manager's life.
		/// </summary>
		private readonly ICreateExecutionWarningsParserStrategy strategy;
		ICreateExecutionWarningsParserStrategy Strategy
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return strategy;
			}
		}

		/// <summary>
		/// Uses the global ServiceManager services and the default strategy, which resolves parsers
		/// from the provider container.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public ExecutionWarningsManager() : 
			this(ServiceManager.Messages, ServiceManager.Options, 
			ServiceManager.GetService<ICategoryService>())
		{
			strategy = new DefaultCreateParserStategy();
			mConnectionCategoryService = new Lazy<IConnectionCategoryService>(
				() => ServiceManager.GetService<IConnectionCategoryService>());
		}

		/// <summary>
		/// Takes every dependency as an argument, for callers that supply their own parser strategy
		/// and connection category service.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public ExecutionWarningsManager(
			IMessageService messageServiceInstance, IOptionService optionServiceInstance, 
			ICategoryService categoryService, 
			IConnectionCategoryService connectionCategoryService, 
			ICreateExecutionWarningsParserStrategy createParserStrategy) :
			this(messageServiceInstance, optionServiceInstance, categoryService)
		{
			strategy = Guard.ArgumentNotNull(createParserStrategy, "createParserStrategy");
			mConnectionCategoryService = new Lazy<IConnectionCategoryService>(
				() => connectionCategoryService);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private ExecutionWarningsManager(IMessageService messageServiceInstance, 
			IOptionService optionServiceInstance, ICategoryService categoryService)
		{
			Guard.ArgumentNotNull(messageServiceInstance, "messageServiceInstance");
			Guard.ArgumentNotNull(optionServiceInstance, "optionServiceInstance");
			Guard.ArgumentNotNull(categoryService, "categoryService");

			OptionService = optionServiceInstance;
			MessageService = messageServiceInstance;
			CategoryService = categoryService;

			mExecutionWarningsOptions = new ResettableLazy<IExecutionWarningsOptions>(
				OnGetExecutionWarningsOptions);

			// From here until Dispose(true), the manager reacts to category and option changes.
			SubscribeChanges(true);
		}

		/// <summary>
		/// desctructor
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		~ExecutionWarningsManager()
		{
			// With disposing false only the mDisposed flag is set; event handlers stay attached.
			Dispose(false);
		}

		IExecutionWarningsOptions Options
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return mExecutionWarningsOptions.Value;
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void Dispose(bool disposing)
		{
			// Repeat calls do nothing, so handlers are never detached twice.
			if (mDisposed)
				return;

			if (disposing)
			{
				// Must run before the services are nulled, because SubscribeChanges reads
				// CategoryService and OptionService.
				SubscribeChanges(false);
				OptionService = null;
				MessageService = null;
				CategoryService = null;
				mConnectionCategoryService = null;
			}
			mDisposed = true;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void SubscribeChanges(bool subscribe)
		{
			if (subscribe)
			{
				CategoryService.CategoryAdded += OnCategoryAdded;
				CategoryService.CategoryRemoved += OnCategoryRemoved;
				OptionService.OptionsChanged += OnOptionsChanged;
			}
			else
			{
				CategoryService.CategoryAdded -= OnCategoryAdded;
				CategoryService.CategoryRemoved -= OnCategoryRemoved;
				OptionService.OptionsChanged -= OnOptionsChanged;
			}

		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual bool BeforeExecuteEventFilter(BeforeScriptExecuteEventArgs args)
		{
			if (args.CancelExecution)
				return false;

			// Scripts longer than MaxScriptSize × 1024 characters skip the check: with
			// MaxScriptSize 10 the limit is 10240, so a 10241-character script runs without
			// warnings.
			if (args.Text.Length > Guard.ArgumentNotNull(Options, "Options").MaxScriptSize * 1024)
				return false;

			return true;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void ShowDialog(ExecutionWarningException e, BeforeScriptExecuteEventArgs s)
		{
			bool checkBoxChecked = false;
			// ShowMessage returns the pressed button's index; index 1 is DontExecute, so only a
			// return of 1 sets CancelExecution to true.
			s.CancelExecution = MessageService.ShowMessage(null, e.Message,
				ExecutionWarningsSR.ExecutionWarningsMessageBoxCaption, string.Empty,
				new string[] { 
						ExecutionWarningsSR.ExecuteAnyway, ExecutionWarningsSR.DontExecute }, 1, 1,
				MessageIcon.Warning,
				ExecutionWarningsSR.DontShowWarning, ref checkBoxChecked) == 1;

			ServiceManager.Analytics?.TrackFeature("ExecutionWarnings.ShowWarning");
			// Ticking the don't-show box removes the matched rule for that category from the saved
			// options, so that rule stops warning.
			if (checkBoxChecked)
			{
				IExecutionWarningsOptions options = (IExecutionWarningsOptions)OptionService.StartEditGroup("ExecutionWarningsOptions");
				options.RemoveCategoryRule(e.CategoryId, e.RuleName);
				OptionService.FinishEditGroup("ExecutionWarningsOptions", true);
			}

		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void OnCategoryRemoved(object sender, EventArgs<ICategory> e)
		{
			// Changes to the options group are made between StartEditGroup and FinishEditGroup
			// with the same group id.
			IExecutionWarningsOptions options = (IExecutionWarningsOptions)OptionService.StartEditGroup("ExecutionWarningsOptions");
			options.RemoveCategory(e.Value);
			OptionService.FinishEditGroup("ExecutionWarningsOptions", true);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void OnCategoryAdded(object sender, EventArgs<ICategory> e)
		{
			IExecutionWarningsOptions options = (IExecutionWarningsOptions)OptionService.StartEditGroup("ExecutionWarningsOptions");
			options.AddCategory(e.Value);
			OptionService.FinishEditGroup("ExecutionWarningsOptions", true);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void OnOptionsChanged(object sender, OptionsChangedEventArgs e)
		{
			// Only changes to this manager's own group clear the cache.
			if (e.OptionGroupId == "ExecutionWarningsOptions")
				mExecutionWarningsOptions.ResetValue();
		}

		#region IDisposable Members

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region IExecutionListener Members

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void BeforeExecution(BeforeScriptExecuteEventArgs args)
		{
			// A cancelled or oversized script returns here before any parser is created.
			if (!BeforeExecuteEventFilter(args))
				return;

			ParsingContext context = new ParsingContext(args, Options, ConnectionCategoryService);
			IExecutionWarningsParser parser = Strategy.CreateParser(args.ProviderId);

			try
			{
				// A rule match arrives as ExecutionWarningException, carrying the message,
				// category id and rule name used by ShowDialog.
				parser.Parse(context);
			}
			catch (ExecutionWarningException ex)
			{
				ShowDialog(ex, args);
			}
			catch (Exception ex)
			{
				// Other failures are rethrown when diagnostics are allowed; otherwise they are
				// traced and the script runs unchecked.
				if (MiscUtils.DiagnosticAllowed())
					throw;
				Tracer.WriteException(ex);
			}
		}

		/// <summary>
		/// Nothing to do after execution; the manager only acts before a script runs.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void AfterExecution(QueryExecutedEventArgs args)
		{

		}

		#endregion

		#region Resettable Lazy OnInit & Other methods
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private IExecutionWarningsOptions OnGetExecutionWarningsOptions()
		{
			return (IExecutionWarningsOptions)OptionService.GetOptionGroup("ExecutionWarningsOptions");
		}
		#endregion
	}
}
