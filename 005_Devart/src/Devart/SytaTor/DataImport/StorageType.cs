/*
 * Storage types that an imported column's values can be assigned to.
 */
using System;

namespace Devart.SytaTor.DataImport
{
	internal enum StorageType
	{
		Unknown = 0,
		Byte    = 1,
		Int16   = 2,
		Int32   = 3,
		Int64   = 4,
		Single  = 5,
		Decimal = 6,
		Double  = 7,
		Boolean = 8,
		DateTime= 9,
		String  = 10,
		Binary  = 11
	}
}
