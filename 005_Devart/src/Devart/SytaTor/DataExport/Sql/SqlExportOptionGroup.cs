/*
 * Options for SQL export: the DML statement type, the output encoding, whether to include the
 * database name and whether to write a script header.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Text;
using System.Xml;

using Devart.SytaTor;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Sql
{
	public class SqlExportOptionGroup : DbExportOptionGroup 
	{
		[DefaultValue(DmlType.Insert)]
		[Persistent] public DmlType ExportType = DmlType.Insert;

		[Persistent] public Encoding Encoding {get; set;} = Encoding.Default;

		[DefaultValue(true)]
		[Persistent] 
		public bool IncludeDbName { get; set;} = true;

		[Persistent]
		[DefaultValue(true)]
		public bool GenerateScriptHeader = true;

		public override void Load(XmlReader xmlIn)
		{
			base.Load(xmlIn);
			// A loaded value of None is replaced by Insert, so an export always has a statement
			// type.
			if (ExportType == DmlType.None)
			{
				ExportType = DmlType.Insert;
			}
		}
	}

}
