using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Devart.SytaTor
{
    /// <summary>
    /// Contains geometry and its type.
    /// </summary>
    public class GeometryPresentation
    {
        /// <summary>
        /// Constructs an instance of GeometryPresentation.
        /// </summary>
        /// <param name="type">String with geometry type.</param>
        /// <param name="geometry">Geometry.</param>
        public GeometryPresentation(string type, Geometry geometry)
        {
            // Neither argument is checked. Type returns the string exactly as passed, with case
            // unchanged.
            _type = type;
            _geometry = geometry;
        }

        /// <summary>
        /// The fields are readonly, so an instance never changes after construction.
        /// </summary>
        private readonly string _type;

        /// <summary>
        /// Type of geometry as string.
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// This is the WPF media geometry from System.Windows.Media.
        /// </summary>
        private readonly Geometry _geometry;

        /// <summary>
        /// Geometry
        /// </summary>
        public Geometry Geometry
        {
            get
            {
                return _geometry;
            }
        }
    
    }

    /// <summary>
    /// Constains constants of spatial types.
    /// </summary>
    public class SpatialConstants
    {
        /// <summary>
        /// Constant for Point.
        /// </summary>
        public const string Point = "POINT";

        /// <summary>
        /// Constant for Polygon.
        /// </summary>
        public const string Polygon = "POLYGON";

        /// <summary>
        /// Constant for Line.
        /// </summary>
        public const string Line = "LINE";

        /// <summary>
        /// Constant for LineString.
        /// </summary>
        public const string LineString = "LINESTRING";
        
        /// <summary>
        /// Constant for CircularString.
        /// </summary>
        public const string CircularString = "CIRCULARSTRING";
        
        /// <summary>
        /// Constant for CurvePolygon.
        /// </summary>
        public const string CurvePolygon = "CURVEPOLYGON";
            
        /// <summary>
        /// Constant for MultiPoint.
        /// </summary>
        public const string MultiPoint = "MULTIPOINT";

        /// <summary>
        /// Constant for MultiString.
        /// </summary>
        public const string MultiString = "MULTILINESTRING";

        /// <summary>
        /// Constant for MultiPolygon.
        /// </summary>
        public const string MultiPolygon = "MULTIPOLYGON";

        /// <summary>
        /// Constant for CompoundCurve.
        /// </summary>
        public const string CompoundCurve = "COMPOUNDCURVE";

        /// <summary>
        /// Constant for GeometryCollection.
        /// </summary>
        public const string GeometryCollection = "GEOMETRYCOLLECTION";

        /// <summary>
        /// Constant for Unknown.
        /// </summary>
        public const string Unknown = "UNKNOWN";
    }
}
