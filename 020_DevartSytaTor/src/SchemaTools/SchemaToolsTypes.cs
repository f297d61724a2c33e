namespace Devart.SytaTor.SchemaTools
{
	using System.Data.Common;

	/// <summary>
	/// The numeric values are explicit; keep them stable if they are stored or passed across
	/// boundaries.
	/// </summary>
	public enum GeneateScriptType
	{
		Create = 0,
		Drop = 1,
		DropAndCreate = 2,
		CreateOrAlter = 3
	}

	public enum OutputType
	{
		File = 0,
		Query = 1,
		Clipboard = 2
	}

	/// <summary>
	/// Marks the kind of each item yielded while producing a script, including transaction start
	/// and commit boundaries.
	/// </summary>
	public enum ReaderItemType
	{
		Data = 0,
		Statement = 1,
		NewTableDataInfo = 2,
		EndOfTableData = 3,
		EndOfDml = 4,
		BeginScript = 5,
		EndScript = 6,
		ScriptHeader = 7,
		Char = 8,
		StartTransaction = 9,
		Commit = 10
	}

	public delegate object RetrieveDataMethod(DbDataReader reader, int field);

	public enum SchemaExportMode
	{
		Metadata = 0,
		Data = 1,
		All = 2,
		/// <summary>The structure alone: Metadata under the name the wizard and the SQL Server exporter use.</summary>
		Schema = Metadata
	}

	/// <summary>
	/// The kind of sub-task; SchemaAfterData is schema work run once data has been copied.
	/// </summary>
	public enum SubTaskTypes
	{
		None = 0,
		Schema = 1,
		SchemaAfterData = 2,
		Data = 3,
		/// <summary>The describe pass of the schema: Schema under the name the SQL Server exporter uses.</summary>
		Describe = Schema
	}
}
