/*
 * Declares contracts for supplying extra data type formats and converting values to geometry
 * presentations.
 */
using System.Collections.Generic;

namespace Devart.SytaTor
{
	public interface IAdditionalDataFormats
	{
		IList<DataTypeFormatInfo> GetAdditionalDataFormats();
	}

	public interface ISpatialDataConverter
	{
		IEnumerable<GeometryPresentation> ToGeometryPresentations(object value);
	}
}
