/*
 * Callback that infers column types from a reader and source column information.
 */
using System.Collections.Generic;
using System.Data;

namespace Devart.SytaTor.DataImport
{
	internal delegate List<DetectedTypeInfo> DetectTypeFunction(IDataReader reader, List<SourceColumnInfo> columnInfo, System.Text.Encoding encoding);
}
