/*
 * Abstract option group that leaves it to each subclass to build its schema comparison options
 * object.
 */
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.UI;
using Devart.Shell.Common;

namespace Devart.SytaTor
{
	public abstract class SchemaExportOptionGroup : OptionGroup
	{
		public SchemaExportOptionGroup()
		{
		}

		public abstract ISchemaComparisonOptions CreateComparisonOptions();
	}
}
