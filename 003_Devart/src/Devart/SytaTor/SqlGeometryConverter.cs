/*
 * Turns a SQL Server SqlGeometry into WPF shapes, each wrapped in a GeometryPresentation tagged
 * with an upper-cased type name. AddPresentations dispatches on the geometry type and recurses
 * into collections and compound curves, adding to one shared list. Circular strings and polygons
 * with circular rings also add a small "POINT" circle for each arc's three defining points. Input
 * that is not a SqlGeometry yields null, and an empty geometry yields an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Media;
using Devart.SytaTor;
using Microsoft.SqlServer.Types;
using V = System.Windows.Media.Geometry;

namespace Devart.SytaTor {
  class SqlGeometryConverter: ISpatialDataConverter {

  #region ISpatialDataConverter: interface implementation

    /// <summary>
    /// A null argument also fails the as-cast and returns null.
    /// </summary>
    public IEnumerable<GeometryPresentation> ToGeometryPresentations(Object aValue) {
      var lSqlGeometry = aValue as SqlGeometry;
      if(lSqlGeometry != null) {
        var lPresentations = new List<GeometryPresentation>(1);
        AddPresentations(lSqlGeometry, lPresentations);
        return lPresentations;
      }
      return null;
    }

  #endregion

    static void AddPresentations(SqlGeometry aSqlGeometry, List<GeometryPresentation> aPresentationList) {
      // Empty geometries, including empty members of a collection, add nothing.
      var lGeometryType = aSqlGeometry.STIsEmpty();
      if(lGeometryType.Value) return;

      // A type name that matches no case adds nothing.
      var lGTypeName = aSqlGeometry.STGeometryType().Value.ToUpper();
      var lGeometry = new PathGeometry();
      switch(lGTypeName) {
      case "POINT":
        aPresentationList.Add(new GeometryPresentation(lGTypeName, CreatePoint(aSqlGeometry)));
        break;
      case "LINESTRING":
        aPresentationList.Add(new GeometryPresentation(lGTypeName, CreateLineString(aSqlGeometry)));
        break;
      case "CIRCULARSTRING":
        AddCircularString(aSqlGeometry, aPresentationList);
        break;
      case "POLYGON":
      case "CURVEPOLYGON":
        AddPolygon(lGTypeName, aSqlGeometry, aPresentationList);
        break;
      case "MULTIPOINT":
      case "MULTILINESTRING":
      case "MULTIPOLYGON":
      case "GEOMETRYCOLLECTION":
        AddCollection(aSqlGeometry, aPresentationList);
        break;
      case "COMPOUNDCURVE":
        AddCompoundCurve(aSqlGeometry, aPresentationList);
        break;
      }
    }

    /// <summary>
    /// The filled shape comes first and its arc markers follow, so the markers are listed after it.
    /// </summary>
    static void AddPolygon(String aGTypeName, SqlGeometry aGeometry, List<GeometryPresentation> aPresentationList) {
      aPresentationList.Add(new GeometryPresentation(aGTypeName, CreatePolygon(aGeometry)));
      foreach(var lPoints in GetPolygonArcPoints(aGeometry)) {
        aPresentationList.Add(new GeometryPresentation("POINT", lPoints));
      }
    }

    static void AddCircularString(SqlGeometry aGeometry, List<GeometryPresentation> aPresentationList) {
      aPresentationList.Add(new GeometryPresentation("CIRCULARSTRING", CreateCircularString(aGeometry)));
      foreach(var lPoints in GetArcPoints(aGeometry)) {
        aPresentationList.Add(new GeometryPresentation("POINT", lPoints));
      }
    }

    static void AddCompoundCurve(SqlGeometry aGeometry, List<GeometryPresentation> aPresentationList) {
      // Sub-curves are numbered from 1, and each is dispatched on its own type. A compound curve
      // of a line and an arc therefore gives a LINESTRING entry, a CIRCULARSTRING entry and that
      // arc's markers.
      for(var lc = 1; lc <= aGeometry.STNumCurves().Value; ++lc)
        AddPresentations(aGeometry.STCurveN(lc), aPresentationList);
    }

    static void AddCollection(SqlGeometry aGeometry, List<GeometryPresentation> aPresentationList) {
      // Members are numbered from 1, and nested collections recurse through AddPresentations.
      for(var lc = 1; lc <= aGeometry.STNumGeometries().Value; ++lc)
        AddPresentations(aGeometry.STGeometryN(lc), aPresentationList);
    }

    static V CreatePoint(SqlGeometry aSqlGeometry) {
      // A point is shown as a circle of radius 1 around its X and Y.
      var lEllipseGeometry = new EllipseGeometry(new Point(aSqlGeometry.STX.Value, aSqlGeometry.STY.Value), 1, 1);
      return lEllipseGeometry;
    }

    static V CreatePolygon(SqlGeometry aSqlGeometry) {
      var lGeometry = new PathGeometry();
      // The exterior ring is the first figure and each interior ring is a further figure. With
      // PathGeometry's default even-odd fill, the interior rings show as holes.
      lGeometry.Figures.Add(CreateFigure(aSqlGeometry.STExteriorRing()));
      for(int i = 1; i <= aSqlGeometry.STNumInteriorRing(); ++i) {
        lGeometry.Figures.Add(CreateFigure(aSqlGeometry.STInteriorRingN(i)));
      }
      return lGeometry;
    }

    ///<summary>Gets the arc points of the circular rings of aSGeometry as System.Windows.Media.Geometry.</summary>
    static IEnumerable<V> GetPolygonArcPoints(SqlGeometry aSGeometry) {
      var lExGeomertry = aSGeometry.STExteriorRing();

      // Only rings whose own type is CIRCULARSTRING get markers; line and compound-curve rings get
      // none.
      if(lExGeomertry.STGeometryType().Value.ToUpper() == "CIRCULARSTRING") {
        foreach(var lCirc in GetArcPoints(lExGeomertry)) {
          yield return lCirc;
        }
      }

      for(int lc = 1; lc <= aSGeometry.STNumInteriorRing(); ++lc) {
        var lInGeomertry = aSGeometry.STInteriorRingN(lc);
        if(lInGeomertry.STGeometryType().Value.ToUpper() == "CIRCULARSTRING") {
          foreach(var lCirc in GetArcPoints(lInGeomertry)) {
            yield return lCirc;
          }
        }
      }
    }

    /// <summary>
    /// Any ring type other than CIRCULARSTRING, including a compound curve, is drawn as straight
    /// lines through its points.
    /// </summary>
    static PathFigure CreateFigure(SqlGeometry aSqlGeometry) {
      var lGeomertryType = aSqlGeometry.STGeometryType().Value.ToUpper();
      switch(lGeomertryType) {
      case "LINESTRING":
        return CreateLineFigure(aSqlGeometry);
      case "CIRCULARSTRING":
        return CreateArcFigure(aSqlGeometry);
      default:
        return CreateLineFigure(aSqlGeometry);
      }
    }

    static V CreateLineString(SqlGeometry aSqlGeometry) {
      var lGeometry = new PathGeometry();
      lGeometry.Figures.Add(CreateLineFigure(aSqlGeometry));
      return lGeometry;
    }

    static V CreateCircularString(SqlGeometry aSqlGeometry) {
      var lGeometry = new PathGeometry();
      lGeometry.Figures.Add(CreateArcFigure(aSqlGeometry));
      return lGeometry;
    }

    static PathFigure CreateLineFigure(SqlGeometry aSqlGeometry) {
      // The loop also starts at point 1, so the first segment is a zero-length line to the start
      // point.
      var lPathFigure = new PathFigure { StartPoint = new Point(aSqlGeometry.STPointN(1).STX.Value, aSqlGeometry.STPointN(1).STY.Value) };
      for(int i = 1; i <= aSqlGeometry.STNumPoints(); ++i) {
        var lLineSegment = new LineSegment { Point=new Point(aSqlGeometry.STPointN(i).STX.Value, aSqlGeometry.STPointN(i).STY.Value) };
        lPathFigure.Segments.Add(lLineSegment);
      }
      return lPathFigure;
    }

    ///<summary>Gets the points of all arcs of aSGeometry as System.Windows.Media.Geometry.</summary>
    static IEnumerable<V> GetArcPoints(SqlGeometry aSGeometry) {
      // Each curve of a circular string is one arc of three points. A 5-point string has 2 curves,
      // giving 6 markers, and the shared middle point is marked twice. The loop steps lc past each
      // triple: it reads points 1, 2 and 3, and the next triple would begin at 4.
      for(int lCurveC = 1; lCurveC <= aSGeometry.STNumCurves(); ++lCurveC) {
        var lSubGeometry = aSGeometry.STCurveN(lCurveC);
        int lPointsC = lSubGeometry.STNumPoints().Value;
        for(int lc = 1; lPointsC > 1 && lPointsC % 2 != 0 && lc + 2 <= lPointsC; ++lc) {
          var lFirstPoint = new Point(lSubGeometry.STPointN(lc).STX.Value, lSubGeometry.STPointN(lc).STY.Value);
          var lSecondPoint = new Point(lSubGeometry.STPointN(++lc).STX.Value, lSubGeometry.STPointN(lc).STY.Value);
          var lThirdPoint = new Point(lSubGeometry.STPointN(++lc).STX.Value, lSubGeometry.STPointN(lc).STY.Value);
          yield return new EllipseGeometry(lFirstPoint, 1, 1);
          yield return new EllipseGeometry(lSecondPoint, 1, 1);
          yield return new EllipseGeometry(lThirdPoint, 1, 1);
        }
      }
    }

    static PathFigure CreateArcFigure(SqlGeometry aSqlGeometry) {
      // The figure starts at the string's first point, and each arc continues from the end of the
      // previous one.
      var lPathFigure = new PathFigure {
        StartPoint = new Point(aSqlGeometry.STPointN(1).STX.Value, aSqlGeometry.STPointN(1).STY.Value),
      };
      for(int lCurveC = 1; lCurveC <= aSqlGeometry.STNumCurves(); ++lCurveC) {
        var lCurve = aSqlGeometry.STCurveN(lCurveC);
        int lPointC = lCurve.STNumPoints().Value;
        for(int lc = 1; lPointC > 1 && lPointC % 2 != 0 && lc + 2 <= lPointC; ++lc) {
          var lFirstPoint = new Point(lCurve.STPointN(lc).STX.Value, lCurve.STPointN(lc).STY.Value);
          var lSecondPoint = new Point(lCurve.STPointN(++lc).STX.Value, lCurve.STPointN(lc).STY.Value);
          var lThirdPoint = new Point(lCurve.STPointN(++lc).STX.Value, lCurve.STPointN(lc).STY.Value);
          var lCircleDetermination = new CircleDetermination(lFirstPoint, lSecondPoint, lThirdPoint);
          // When Radius() is not above zero, the arc is replaced by straight lines to its middle
          // and end points.
          if (lCircleDetermination.Radius() > 0) 
            lPathFigure.Segments.Add(CreateArcSegment(lCurve, lFirstPoint, lSecondPoint, lThirdPoint, lCircleDetermination));
          else {
            lPathFigure.Segments.Add(CreateLineSegment(lSecondPoint));
            lPathFigure.Segments.Add(CreateLineSegment(lThirdPoint));
          }
        }
      }
      return lPathFigure;
    }

    static LineSegment CreateLineSegment(Point aPoint) {
      var lLineSegment = new LineSegment { Point = new Point(aPoint.X, aPoint.Y) };
      return lLineSegment;
    }

    static ArcSegment CreateArcSegment(SqlGeometry aSqlGeometry, Point aFirstPoint, Point aSecondPoint, Point aThirdPoint, CircleDetermination aCircleDetermination) {
      var lArcSegment = new ArcSegment();
      // The end point is point 3 of the sub-curve, which for a three-point arc is the same as
      // aThirdPoint.
      lArcSegment.Point = new Point(aSqlGeometry.STPointN(3).STX.Value, aSqlGeometry.STPointN(3).STY.Value);
      lArcSegment.Size = new Size(aCircleDetermination.Radius(), aCircleDetermination.Radius());
      // Both vectors start at the middle point and run to the arc's ends. For the half circle
      // through (0,0), (1,1) and (2,0) they are (1,1) and (-1,1), which are 90 degrees apart, so
      // IsLargeArc is false.
      var lVector1 = new Vector(aSecondPoint.X - aFirstPoint.X, aSecondPoint.Y - aFirstPoint.Y);
      var lVector2 = new Vector(aSecondPoint.X - aThirdPoint.X, aSecondPoint.Y - aThirdPoint.Y);
      var lAngleBetween = Vector.AngleBetween(lVector1, lVector2);
      lArcSegment.IsLargeArc = Math.Abs(lAngleBetween) < 90; //is <90 true for circle-arc, half-circle-arc and minor-circle-arc
      // This is a shoelace-style sum over the three points. For (0,0), (1,1) and (2,0) it is 1 + 1
      // + 0 = 2, which is not negative, so the sweep is Counterclockwise.
      var lDes = (aSecondPoint.X - aFirstPoint.X) * (aSecondPoint.Y + aFirstPoint.Y) + (aThirdPoint.X - aSecondPoint.X) * (aThirdPoint.Y + aSecondPoint.Y) + (aFirstPoint.X - aThirdPoint.X) * (aFirstPoint.Y + aThirdPoint.Y);
      lArcSegment.SweepDirection = (lDes < 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise); //The clockwise is correct, the order of the points (sense of rotation) should be inverted 
      return lArcSegment;
    }

  }
}
