/*
 * Copies a database between two connections on a background task, using its own adjusted option
 * group and an error sink that passes errors to a reporter. The constructor clones the given
 * option group, then sets error handling to ignore errors and turns on database-creation
 * scripting. These settings are written to the clone, not to the group that was passed in.
 * ExecuteAsync starts RunCopy through Task.Run. CopyErrorProvider forwards each added error, with
 * the item settings, to IExport.ReportError.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

using Devart.SytaTor;
using Devart.Shell;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.SchemaTools.CopyDatabase.Automation;

namespace Devart.SytaTor.SchemaTools.CopyDatabase
{
	internal partial class DatabaseCopier
	{
		private readonly IOptionGroup options;
		private readonly IDataConnectionSupport source;
		private readonly IDataConnectionSupport target;

		public DatabaseCopier(IOptionGroup optionGroup, IDataConnectionSupport source, IDataConnectionSupport target)
		{
      options = (IOptionGroup)optionGroup.Clone();
      options.SetValue("ErrorHandlingMode", ErrorHandlingMode.IgnoreErrors);
      options.SetValue("ScriptCreateDatabase", true);
      this.source = source;
      this.target = target;
    }

		public Task ExecuteAsync(CancellationToken cancellationToken, IProgress<int> progress, IExport reporter, CopyDatabaseItemModel settings)
		{
			// The token also goes to Task.Run itself, so if it is already cancelled the returned
			// task is cancelled and RunCopy never starts.
			return Task.Run(() => RunCopy(cancellationToken, progress, reporter, settings), cancellationToken);
		}

		private class CopyErrorProvider : IErrorProvider
		{
			public readonly IExport Reporter;
			public readonly CopyDatabaseItemModel Settings;

			public CopyErrorProvider(IExport reporter, CopyDatabaseItemModel settings)
			{
				Reporter = reporter;
				Settings = settings;
			}

			public IError AddError(ErrorCategory category, string message, string subCategory, object helpTopic)
			{
				Reporter.ReportError(Settings, category, message);
				// The returned error has no source object and an empty text span, and CanNavigate
				// returns false, so callers are not expected to navigate to it.
				return new Devart.Shell.Error(null, category, message, subCategory, TextSpan.Empty);
			}

			public bool CanNavigate(IError error)
			{
				return false;
			}

			public void NavigateToError(IError error)
			{
				throw new NotSupportedException();
			}

			public void OnRemoveError(IError error)
			{
				throw new NotSupportedException();
			}
		}
	}

	internal static class CopyDatabaseIds
	{
		public static readonly Guid Id = new Guid("0A7C82A1-6407-4DDB-8F5C-CF70985BCB1E");
	}
}
