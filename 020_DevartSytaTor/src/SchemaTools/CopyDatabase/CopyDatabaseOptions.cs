using System.ComponentModel;

using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor.SchemaTools.CopyDatabase
{
  /// <summary>
  /// Base class for the copy options. A subclass supplies the schema export options used for the
  /// copy and the help keyword.
  /// </summary>
  public abstract class CopyDatabaseOptions : OptionGroup
	{
		public abstract IOptionGroup GetSchemaExportOptions();
		public abstract string GetHelpKeyword();

		/// <summary>
		/// Gets or sets the maximum number of parallel copying of tables.
		/// </summary>
		/// <value>
		/// The max parallel copying.
		/// </value>
		/// <remarks>
		/// Gets or sets the maximum number of simultaneously executing procedures for the copying of different tables.
		/// </remarks>
		[StringResource(typeof(SR), "MaxParallelCopyingOptionName")]
		[FullDescription(typeof(SR), "MaxParallelCopyingOptionDescription")]
		[Category("General")]
		[DefaultValue(4)]
		[SortOrder(100)]
		[Persistent]
		public int MaxParallelCopying
		{
			get
			{
				return this.maxParallelCopying;
			}
			set
			{
				this.maxParallelCopying = value;
			}
		}
		private int maxParallelCopying;
	}
}
