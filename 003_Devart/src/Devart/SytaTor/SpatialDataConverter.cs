/*
 * Converts a SQL Server SqlGeometry value into a list of WPF Geometry shapes, each paired with a
 * type label in a GeometryPresentation. The public entry checks the input type and passes one
 * shared list to a recursive dispatcher. The dispatcher splits collections and compound curves
 * into their parts and appends shapes to that list in visiting order. Points become small ellipses
 * and line strings become line-segment paths. Polygons and circular strings become path figures
 * with line or arc segments, and circular-string arcs also add marker ellipses for their three
 * defining points.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Microsoft.SqlServer.Types;

namespace Devart.SytaTor
{
	internal class SpatialDataConverter : ISpatialDataConverter
	{
		/// <summary>
		/// Returns null for any value that is not a SqlGeometry, and an empty list when the
		/// geometry is empty or its type is not handled.
		/// </summary>
		public IEnumerable<GeometryPresentation> ToGeometryPresentations(object value)
		{
			if (!(value is SqlGeometry sqlGeometry))
				return null;

			List<GeometryPresentation> geometryPresentations = new List<GeometryPresentation>(1);
			GetGeometryObjects(sqlGeometry, geometryPresentations);

			return geometryPresentations;
		}

		private static void GetGeometryObjects(SqlGeometry sqlGeometry, List<GeometryPresentation> geometryPresentations)
		{
			// Empty parts are skipped at every level, so an empty member of a collection adds
			// nothing while its siblings are still converted.
			if (sqlGeometry.STIsEmpty().Value)
				return;

			string geometryType = sqlGeometry.STGeometryType().Value.ToUpper();
			Geometry geometry = new PathGeometry();
			// The type name is upper-cased before matching; any type not listed here adds no
			// entry.
			switch (geometryType)
			{
				case "POINT":
					geometryPresentations.Add(new GeometryPresentation(geometryType, GetPointGeometry(sqlGeometry)));
					break;
				case "MULTIPOINT":
				case "MULTILINESTRING":
				case "MULTIPOLYGON":
				case "GEOMETRYCOLLECTION":
					GetGeometriesFromCollection(sqlGeometry, geometryPresentations);
					break;
				case "COMPOUNDCURVE":
					GetCompoundCurveObjects(sqlGeometry, geometryPresentations);
					break;
				case "CURVEPOLYGON":
				case "POLYGON":
					GetPolygonObjects(geometryType, sqlGeometry, geometryPresentations);
					break;
				case "CIRCULARSTRING":
					GetCircularString(sqlGeometry, geometryPresentations);
					break;
				case "LINESTRING":
					geometryPresentations.Add(new GeometryPresentation(geometryType, GetLineString(sqlGeometry)));
					break;
			}
		}

		/// <summary>
		/// The polygon shape is always added before any marker points, so it comes ahead of its
		/// markers in the list.
		/// </summary>
		private static void GetPolygonObjects(string currentGeometryType, SqlGeometry sqlGeometry, List<GeometryPresentation> geometryPresentations)
		{
			geometryPresentations.Add(new GeometryPresentation(currentGeometryType, GetPolygonGeometry(sqlGeometry)));

			foreach (Geometry geometry1 in GetPointsFromCircularStrings(sqlGeometry))
				geometryPresentations.Add(new GeometryPresentation("POINT", geometry1));
		}

		private static void GetCircularString(SqlGeometry sqlGeometry, List<GeometryPresentation> geometryPresentations)
		{
			geometryPresentations.Add(new GeometryPresentation("CIRCULARSTRING", GetCircularStringGeometry(sqlGeometry)));

			foreach (Geometry geometry1 in GetCircularStringPoints(sqlGeometry))
				geometryPresentations.Add(new GeometryPresentation("POINT", geometry1));
		}

		/// <summary>
		/// STCurveN is 1-based, and each curve goes back through the dispatcher, so a compound
		/// curve of a line string and a circular string adds a LINESTRING entry, then a
		/// CIRCULARSTRING entry followed by its markers.
		/// </summary>
		private static void GetCompoundCurveObjects(SqlGeometry sqlGeometry, List<GeometryPresentation> geometryPresentations)
		{
			int i = 1;
			while (i <= sqlGeometry.STNumCurves().Value)
			{
				GetGeometryObjects(sqlGeometry.STCurveN(i), geometryPresentations);
				i++;
			}
		}

		/// <summary>
		/// Members are read with 1-based indices up to STNumGeometries, and nested collections
		/// recurse through the dispatcher again.
		/// </summary>
		private static void GetGeometriesFromCollection(SqlGeometry sqlGeometry, List<GeometryPresentation> geometryPresentations)
		{
			int i = 1;
			while (i <= sqlGeometry.STNumGeometries().Value)
			{
				GetGeometryObjects(sqlGeometry.STGeometryN(i), geometryPresentations);
				i++;
			}
		}

		private static Geometry GetPointGeometry(SqlGeometry argPoint)
		{
			// A point is drawn as a circle of radius 1.0 centred on its X and Y.
			EllipseGeometry ellipseGeometry = new EllipseGeometry(new System.Windows.Point(argPoint.STX.Value, argPoint.STY.Value), 1.0, 1.0);
			return ellipseGeometry;
		}

		/// <summary>
		/// The exterior ring becomes the first figure, and interior rings follow in index order as
		/// further figures of the same path.
		/// </summary>
		private static Geometry GetPolygonGeometry(SqlGeometry polygon)
		{
			PathGeometry pathGeometry = new PathGeometry();
			pathGeometry.Figures.Add(GetPathFigureFromRing(polygon.STExteriorRing()));

			for (int i = 1; i <= polygon.STNumInteriorRing(); ++i)
				pathGeometry.Figures.Add(
					GetPathFigureFromRing(polygon.STInteriorRingN(i)));

			return pathGeometry;
		}

		/// <summary>
		/// Only rings whose own type is CIRCULARSTRING yield markers; line-string or compound rings
		/// contribute none.
		/// </summary>
		[SuppressMessage("ReSharper", "IteratorMethodResultIsIgnored")]
		private static IEnumerable<Geometry> GetPointsFromCircularStrings(SqlGeometry polygon)
		{
			var exteriorRing = polygon.STExteriorRing();

			switch (exteriorRing.STGeometryType().Value.ToUpper())
			{
				case "CIRCULARSTRING":
					foreach (var point in GetCircularStringPoints(exteriorRing))
						yield return point;
					break;
			}

			// ReSharper disable once LoopCanBeConvertedToQuery
			for (int i = 1; i <= polygon.STNumInteriorRing(); i++)
			{
				var interiorRing = polygon.STInteriorRingN(i);

				switch (interiorRing.STGeometryType().Value.ToUpper())
				{
					case "CIRCULARSTRING":
						foreach (var point in GetCircularStringPoints(interiorRing))
							yield return point;
						break;
				}
			}
		}

		/// <summary>
		/// Any ring type other than CIRCULARSTRING, compound curves included, is drawn with
		/// straight segments through its points.
		/// </summary>
		private static PathFigure GetPathFigureFromRing(SqlGeometry sqlGeometry)
		{
			switch (sqlGeometry.STGeometryType().Value.ToUpper())
			{
				case "CIRCULARSTRING":
					return GetArcSegmentsPathFigure(sqlGeometry);
				case "LINESTRING":
				default:
					return GetLineSegmentsPathFigure(sqlGeometry);
			}
		}

		private static Geometry GetLineString(SqlGeometry argLineString)
		{
			PathGeometry geometry = new PathGeometry();
			geometry.Figures.Add(GetLineSegmentsPathFigure(argLineString));
			return geometry;
		}

		private static Geometry GetCircularStringGeometry(SqlGeometry sqlGeometry)
		{
			PathGeometry geometry = new PathGeometry();
			geometry.Figures.Add(GetArcSegmentsPathFigure(sqlGeometry));
			return geometry;
		}

		/// <summary>
		/// The figure starts at point 1 and gets one LineSegment for every point from 1 to
		/// STNumPoints, in order.
		/// </summary>
		private static PathFigure GetLineSegmentsPathFigure(SqlGeometry sqlGeometry)
		{
			PathFigure figure = new PathFigure
			{
				StartPoint = new System.Windows.Point(sqlGeometry.STPointN(1).STX.Value, sqlGeometry.STPointN(1).STY.Value)
			};

			for (int i = 1; i <= sqlGeometry.STNumPoints(); ++i)
			{
				LineSegment segment = new LineSegment
				{
					Point = new System.Windows.Point(
						sqlGeometry.STPointN(i).STX.Value,
						sqlGeometry.STPointN(i).STY.Value)
				};

				figure.Segments.Add(segment);
			}

			return figure;
		}

		[SuppressMessage("ReSharper", "IteratorMethodResultIsIgnored")]
		private static IEnumerable<Geometry> GetCircularStringPoints(SqlGeometry sqlGeometry)
		{
			// Each curve of the circular string is walked for three-point arcs: start, mid and end
			// are read by pre-incrementing the index, then the loop step moves past the end point.
			// With 3 points the index goes 1, 2, 3, then 4, and 4 + 2 > 3 ends the loop.
			for (int i = 1; i <= sqlGeometry.STNumCurves(); i++)
			{
				var curve = sqlGeometry.STCurveN(i);
				var pointCount = curve.STNumPoints().Value;
				// Curves with one point or an even point count are skipped entirely.
				for (var pointsInCurve = 1; pointCount > 1 && pointCount % 2 != 0 && pointsInCurve + 2 <= pointCount; pointsInCurve++)
				{
					System.Windows.Point startPoint = new System.Windows.Point(curve.STPointN(pointsInCurve).STX.Value,
						curve.STPointN(pointsInCurve).STY.Value);
					System.Windows.Point midPoint = new System.Windows.Point(
						curve.STPointN(++pointsInCurve).STX.Value, curve.STPointN(pointsInCurve).STY.Value);
					System.Windows.Point endPoint = new System.Windows.Point(
						curve.STPointN(++pointsInCurve).STX.Value,
						curve.STPointN(pointsInCurve).STY.Value);

					// Each arc yields three markers, so an end point shared by two consecutive
					// arcs is yielded twice.
					yield return new EllipseGeometry(startPoint, 1, 1);
					yield return new EllipseGeometry(midPoint, 1, 1);
					yield return new EllipseGeometry(endPoint, 1, 1);
				}
			}
		}

		private static PathFigure GetArcSegmentsPathFigure(SqlGeometry sqlGeometry)
		{
			PathFigure figure = new PathFigure
			{
				StartPoint =
					new System.Windows.Point(
						sqlGeometry.STPointN(1).STX.Value,
						sqlGeometry.STPointN(1).STY.Value),
			};

			for (int i = 1; i <= sqlGeometry.STNumCurves(); i++)
			{
				var curve = sqlGeometry.STCurveN(i);
				var pointCount = curve.STNumPoints().Value;
				var pointsInCurve = 1;
				// The index walk matches the marker code: read three points, then step past the
				// end point with the increment at the bottom.
				while (pointCount > 1 && pointCount % 2 != 0 && pointsInCurve + 2 <= pointCount)
				{
					System.Windows.Point startPoint = new System.Windows.Point(curve.STPointN(pointsInCurve).STX.Value,
						curve.STPointN(pointsInCurve).STY.Value);
					System.Windows.Point midPoint = new System.Windows.Point(
						curve.STPointN(++pointsInCurve).STX.Value, curve.STPointN(pointsInCurve).STY.Value);
					System.Windows.Point endPoint = new System.Windows.Point(
						curve.STPointN(++pointsInCurve).STX.Value,
						curve.STPointN(pointsInCurve).STY.Value);
					var circle = new Circle(startPoint, midPoint, endPoint);

					// A radius of zero gives two straight segments, to the mid point and then to
					// the end point, in place of an arc.
					if (circle.Radius > 0)
						figure.Segments.Add(
							GetArcSegment(curve, startPoint, midPoint, endPoint, circle));
					else
					{
						figure.Segments.Add(
							GetLineSegment(midPoint));
						figure.Segments.Add(
							GetLineSegment(endPoint));
					}

					pointsInCurve++;
				}
			}

			return figure;
		}

		private static LineSegment GetLineSegment(System.Windows.Point argPoint)
		{
			LineSegment segment = new LineSegment { Point = new System.Windows.Point(argPoint.X, argPoint.Y) };
			return segment;
		}

		/// <summary>
		/// The target point is read as point 3 of the curve, which matches endPoint for a
		/// three-point arc.
		/// </summary>
		private static ArcSegment GetArcSegment(SqlGeometry sqlGeometry, System.Windows.Point startPoint, System.Windows.Point midPoint,
			System.Windows.Point endPoint, Circle circle)
		{
			ArcSegment segment = new ArcSegment
			{
				Point = new System.Windows.Point(
					sqlGeometry.STPointN(3).STX.Value,
					sqlGeometry.STPointN(3).STY.Value),
				Size = new Size(circle.Radius, circle.Radius)
			};

			var v1 = new Vector(midPoint.X - startPoint.X, midPoint.Y - startPoint.Y);
			var v2 = new Vector(midPoint.X - endPoint.X, midPoint.Y - endPoint.Y);
			// The vectors run from the mid point to each end, so this is the angle at the mid
			// point. For start (0,0), mid (1,1), end (2,0) it is 90 degrees.
			var a = Vector.AngleBetween(v1, v2);

			// An angle under 90 degrees marks a large arc, so the 90-degree example above gives a
			// semicircle drawn with IsLargeArc false.
			segment.IsLargeArc = Math.Abs(a) < 90;

			// This sums (x2 − x1)(y2 + y1) over the triangle's three edges, and its sign gives the
			// turn of start, mid, end. For the example above the terms are 1, 1 and 0, giving 2,
			// so Counterclockwise is chosen.
			var dir = (midPoint.X - startPoint.X) * (midPoint.Y + startPoint.Y) + (endPoint.X - midPoint.X) * (endPoint.Y + midPoint.Y) + (startPoint.X - endPoint.X) * (startPoint.Y + endPoint.Y);
			segment.SweepDirection = dir < 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;

			return segment;
		}
	}
}
