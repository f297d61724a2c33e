/*
 * Builds and tunes the schema comparison option sets used when scripts are generated for single
 * database objects. The comparison service is held as an IoC dependency and read through its
 * Value. CreateMinimalSynchronizationOptions returns a new option object from that service's
 * container. TuneSynchronizationOptions edits an option group the caller already has.
 */
using Devart.Shell;
using Devart.SytaTor.Compare;

namespace Devart.SytaTor.DbObjectControllers
{
	public class DbObjectScriptGenerationHelper: IDbObjectScriptGenerationHelper
	{
		private readonly IIocDependency<IComparisonService> comparisonService;

		public DbObjectScriptGenerationHelper(IIocContainer container)
		{
			this.comparisonService = container.CreateDependency<IComparisonService>();
		}

		public virtual ISchemaComparisonOptions CreateMinimalSynchronizationOptions()
		{
			// Options come from the comparison service's own container, not from the container
			// passed to the constructor.
			var options = comparisonService.Value.Container.Resolve<ISchemaComparisonOptions>();
			
			// Whitespace, case and comment differences stay significant, and column order is
			// forced, so objects are compared by their exact text.
			options.SetValue("GenerateScriptHeader", false);
			options.SetValue("DisableDependencyAnalysis", true);
			options.SetValue("ExcludeDependencies", true);
			options.SetValue("IgnoreWhiteSpace", false);
			options.SetValue("IgnoreCase", false);
			options.SetValue("IgnoreComments", false);
			options.SetValue("ForceColumnOrder", true);
			options.SetValue("CheckInconsistency", false);

			return options;
		}

		public virtual void TuneSynchronizationOptions(IOptionGroup options)
		{
			// Changes the caller's group in place and returns nothing; it also sets output
			// options, such as the schema prefix and delimiter flags, that the minimal set leaves
			// alone.
			options.SetValue("ExcludeDependencies", true);
			options.SetValue("DisableDependencyAnalysis", true);
			options.SetValue("PureScript", true);
			options.SetValue("ExecuteAsSingleTransaction", false);
			options.SetValue("UseSchemaNamePrefix", true);
			options.SetValue("SetDelimiter", false);
			options.SetValue("UseDelimiter", false);
			options.SetValue("GenerateScriptHeader", false);
			options.SetValue("CheckInconsistency", false);
		}
	}
}
