/*
 * Draws a set of geometries on a canvas, each as a randomly coloured path, with small red markers
 * on points and on the vertices of most shapes. It lets the user pan by dragging or with the
 * wheel, and zoom with Ctrl+wheel. SetGeometry rebuilds the canvas children, stores the combined
 * bounds in SourceRect and centres them. TransformFigures then maps SourceRect onto a box fitted
 * into 80% of the canvas, flips the Y axis, and applies one shared matrix to every path. The mouse
 * and size handlers only change Scale, TranslateX and TranslateY and then re-run TransformFigures,
 * so SourceRect must be set before that runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Devart.SytaTor
{
  internal partial class GeometryDrawControl : UserControl
  {
    /// <summary>
    /// One shared generator for colour choice, so repeated calls pick different pairs.
    /// </summary>
    private static Random random = new Random();

    /// <summary>
    /// Each access builds a new list parsed from hex strings, laid out in consecutive pairs: an
    /// even entry is a stroke and the entry after it is its fill. The 56 entries give CreateFigure
    /// 28 pairs to choose from.
    /// </summary>
    private static List<SolidColorBrush> Colors
    {
      get
      {
        return new List<SolidColorBrush>
                 {
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#20948B"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#6AB187"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#336B87"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#90AFC5"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#A43820"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#BA5536"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#505160"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#68829E"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#598234"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#AEBD38"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#07575B"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#66A5AD"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#66A5AD"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#C4DFE6"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#2E4600"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#486B00"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#486B00"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#A2C523"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#004445"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#2C7873"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#2C7873"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#6FB98F"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#DE7A22"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#F4CC70"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#9B4F0F"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#C99E10"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#1995AD"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#A1D6E2"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#5D535E"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#EC96A4"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#F52549"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#FA6775"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#FA4032"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#FA812F"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#A11F0C"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#E73F0B"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#A10115"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#D72C16"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#000B29"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#D70026"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#D24136"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#EB8A3E"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#CD7213"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#EFB509"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0038"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#FFCE38"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#375E97"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#FB6542"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#4CB5F5"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#B7B8B6"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#3F681C"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#FFBB00"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#5BC8AC"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#F18D9E"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#20948B"),
                   (SolidColorBrush)new BrushConverter().ConvertFrom("#DE7A22")
                 };
      }
    }

    public GeometryDrawControl()
    {
      // With _contentLoaded already true, the standard generated InitializeComponent returns at
      // once, so the XAML comes only from this explicit URI. The URI is built from the assembly's
      // name, its version and this type's name.
      this._contentLoaded = true;
      Type type = this.GetType();
      AssemblyName assemblyName = type.Assembly.GetName();
      Application.LoadComponent(this, new Uri(string.Format("/{0};v{1};component/lob/views/spatial/{2}.xaml", assemblyName.Name, assemblyName.Version, type.Name), UriKind.Relative));
      this.InitializeComponent();
    }

    /// <summary>
    /// Combined bounds of the drawn geometries in source units, never zero-sized after SetGeometry.
    /// </summary>
    private Rect SourceRect { get; set; }

    /// <summary>
    /// User zoom factor: 1 after reset, changed in steps of 0.075 and never below 0.2.
    /// </summary>
    private double Scale { get; set; }

    /// <summary>
    /// Pixel offset applied after scaling; CenterFigures sets it and panning adds to it.
    /// </summary>
    private double TranslateX { get; set; }

    private double TranslateY { get; set; }

    /// <summary>
    /// Last pointer position seen during a drag, updated on every move so each pan step is
    /// incremental.
    /// </summary>
    private Point MouseLeftButtonDownPosition { get; set; }

    /// <summary>
    /// Replaces everything on the canvas and resets zoom and pan, so each new set starts unzoomed
    /// and centred.
    /// </summary>
    public void SetGeometry(IEnumerable<GeometryPresentation> geometryPresentations)
    {
      this.canvas.Children.Clear();
      this.Scale = 1;
      this.TranslateX = 0;
      this.TranslateY = 0;

      // A null set leaves an empty canvas; SourceRect keeps its previous value.
      if (geometryPresentations == null)
        return;

      GeometryGroup geometryGroup = new GeometryGroup();

      foreach (GeometryPresentation geometryPresentation in geometryPresentations)
      {
        // A null geometry is skipped and does not count toward the bounds.
        if (geometryPresentation.Geometry == null)
          continue;

        geometryGroup.Children.Add(geometryPresentation.Geometry);

        if (geometryPresentation.Type == "POINT")
        {
          if (geometryPresentation.Geometry is EllipseGeometry ellipseGeometry)
          {
            // This writes into the caller's EllipseGeometry before the bounds are read, so a point
            // contributes a 2x2 box. The continue means a point gets only a marker and no figure.
            // A POINT that is not an ellipse falls through and is drawn as a figure.
            ellipseGeometry.RadiusX = ellipseGeometry.RadiusY = 1;

            Path figurePoint = this.CreateFigurePoint(ellipseGeometry);
            figurePoint.ToolTip = ellipseGeometry.Center.ToString();
            this.canvas.Children.Add(figurePoint);
            continue;
          }
        }

        this.canvas.Children.Add(this.CreateFigure(geometryPresentation));

        if (NeedCreateFigurePoints(geometryPresentation.Type))
          this.AddFigurePoints(geometryPresentation.Geometry);
      }

      Rect sourceRect = geometryGroup.Bounds;
      // A single point or an axis-aligned line has a zero extent, so it is widened to a square
      // around the same centre to give the later sizing a usable scale.
      if (sourceRect.Width == 0 || sourceRect.Height == 0)
      {
        double extent = Math.Max(sourceRect.Width, sourceRect.Height);
        // When both sides are zero the square becomes 1x1.
        if (extent == 0)
          extent = 1;
        // Example: a line from (0,0) to (10,0) has extent 10 and is inflated by (0,5), giving the
        // rect (0,-5,10,10).
        sourceRect.Inflate((extent - sourceRect.Width) / 2, (extent - sourceRect.Height) / 2);
      }
      // CenterFigures and TransformFigures both size their target from SourceRect, and
      // TransformFigures reads the translation that CenterFigures sets, so this order is required.
      this.SourceRect = sourceRect;
      this.CenterFigures();
      this.TransformFigures();
    }

    private Path CreateFigure(GeometryPresentation geometryPresentation)
    {
      Path path = new Path() { Data = geometryPresentation.Geometry };

      // Picks a pair index from 0 to 27. The stroke uses the even slot of that pair and the fill
      // uses the odd slot.
      int index = random.Next(Colors.Count / 2);

      path.Stroke = Colors[index * 2];

      SolidColorBrush fillBrush = Colors[index * 2 + 1];
      // Only the fill is made translucent; the stroke stays opaque.
      fillBrush.Opacity = 0.25;
      bool isPolygon = geometryPresentation.Type == "POLYGON" || geometryPresentation.Type == "MULTIPOLYGON" || geometryPresentation.Type == "CURVEPOLYGON";
      // Only the polygon types get a fill; every other shape is drawn as an outline only.
      path.Fill = isPolygon ? fillBrush : Brushes.Transparent;

      path.StrokeThickness = 1.5;
      path.StrokeStartLineCap = PenLineCap.Round;
      path.StrokeEndLineCap = PenLineCap.Round;
      path.StrokeLineJoin = PenLineJoin.Round;

      return path;
    }

    private Path CreateFigurePoint(Geometry geometry)
    {
      Path path = new Path() { Data = geometry };

      // The tag lets TransformFigures find markers and resize their radii.
      path.Tag = "POINT";
      path.Stroke = Brushes.Red;
      path.Fill = Brushes.Red;

      path.StrokeThickness = 2;
      path.StrokeStartLineCap = PenLineCap.Round;
      path.StrokeEndLineCap = PenLineCap.Round;
      path.StrokeLineJoin = PenLineJoin.Round;

      return path;
    }

    private void AddFigurePoints(Geometry geometry)
    {
      // Flattening turns curves into line and polyline segments. The method then collects each
      // figure's start point plus the end points of its segments.
      PathGeometry pathGeometry = geometry.GetFlattenedPathGeometry();
      List<Point> points = new List<Point>();
      foreach (PathFigure pathFigure in pathGeometry.Figures)
      {
        points.Add(pathFigure.StartPoint);

        foreach (PathSegment pathSegment in pathFigure.Segments)
        {
          if (pathSegment is PolyLineSegment polyLineSegment)
          {
            points.AddRange(polyLineSegment.Points);
          }
          else if (pathSegment is LineSegment lineSegment)
          {
            points.Add(lineSegment.Point);
          }
        }
      }

      // Distinct drops repeated points, such as a ring whose last point repeats its first, so no
      // marker is drawn twice.
      foreach (Point point in points.Distinct())
      {
        // The radius of 1 is temporary; TransformFigures overwrites it with a radius sized in
        // pixels.
        Path figurePoint = this.CreateFigurePoint(new EllipseGeometry(point, 1, 1));
        figurePoint.ToolTip = point.ToString();
        this.canvas.Children.Add(figurePoint);
      }
    }

    /// <summary>
    /// Returns false for the four listed types, so they get a figure but no vertex markers; every
    /// other type gets markers.
    /// </summary>
    private static bool NeedCreateFigurePoints(string type)
    {
      if (type == "CIRCULARSTRING" ||
          type == "COMPOUNDCURVE" ||
          type == "CURVEPOLYGON" ||
          type == "LINE")
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Maps SourceRect onto toPosition with Y pointing up. Example: source (0,-5,10,10), target
    /// 400x400, Scale 1. The point (10,0) goes to (10,5), then (400,200), and the flip leaves it at
    /// (400,200). The point (0,5) ends at (0,0), the top-left corner.
    /// </summary>
    private Matrix TransformShape(Rect toPosition)
    {
      Rect fromPosition = this.SourceRect;

      Matrix matrix = Matrix.Identity;
      matrix.Translate(-fromPosition.X, -fromPosition.Y);
      // SetGeometry gives the source rect a non-zero width and height, so these divisions stay
      // finite even for a single point or an axis-aligned line.
      matrix.Scale(toPosition.Width / fromPosition.Width, toPosition.Height / fromPosition.Height);
      // Mirrors Y around the target's horizontal midline and zooms about its left-middle point,
      // (0, h/2).
      matrix.ScaleAt(this.Scale, -this.Scale, 0, toPosition.Height / 2);
      // toPosition comes from new Rect(size), so its X and Y are 0 and only the pan offset moves
      // the drawing.
      matrix.Translate(toPosition.X + this.TranslateX, toPosition.Y + this.TranslateY);
      return matrix;
    }

    /// <summary>
    /// Example: a 500x300 canvas and a square source. The 80% box is 400x240 and fits to 240x240,
    /// which gives a translation of (130,30).
    /// </summary>
    private void CenterFigures()
    {
      Size size = this.canvas.RenderSize;
      size.Height *= 0.8;
      size.Width *= 0.8;

      size = this.SizeToRatio(size);
      Rect toPosition = new Rect(size);

      this.TranslateX = (this.canvas.RenderSize.Width - toPosition.Width) / 2;
      this.TranslateY = (this.canvas.RenderSize.Height - toPosition.Height) / 2;
    }

    private void TransformFigures()
    {
      Size size = this.canvas.RenderSize;
      size.Height *= 0.8;
      size.Width *= 0.8;

      size = this.SizeToRatio(size);
      Rect toPosition = new Rect(size);

      // A single MatrixTransform object is shared by every path, so all figures and markers move
      // together.
      MatrixTransform transform = new MatrixTransform(this.TransformShape(toPosition));

      foreach (UIElement element in this.canvas.Children)
      {
        if (element is Path path)
        {
          // For figures, Data is the caller's Geometry object, so the transform is set on that
          // object itself.
          path.Data.Transform = transform;
          // This is a reference comparison. The tag set in CreateFigurePoint is the same interned
          // literal, so markers match.
          if (path.Tag == (object)"POINT")
          {
            EllipseGeometry geometry = (EllipseGeometry)path.Data;
            // Keeps markers at a 2-pixel radius at any zoom. With a source 10 wide, a target 400
            // wide and Scale 1, the radius is 0.05 units, which the matrix scales by 40 to 2
            // pixels.
            geometry.RadiusX = 2 * this.SourceRect.Width / toPosition.Width / this.Scale;
            geometry.RadiusY = 2 * this.SourceRect.Height / toPosition.Height / this.Scale;
          }
        }
      }
    }

    /// <summary>
    /// Returns the largest size with the source's aspect ratio that fits inside size. The local
    /// named width holds a candidate height, and height holds a candidate width. Example: a 400x240
    /// box and a 20x10 source (ratio 2) give 400x200.
    /// </summary>
    private Size SizeToRatio(Size size)
    {
      double ratio = this.SourceRect.Width / this.SourceRect.Height;

      double width = size.Width / ratio;
      double height = size.Height * ratio;

      height = Math.Min(height, size.Width);
      width = Math.Min(width, size.Height);

      return new Size(height, width);
    }

    private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Takes focus so keyboard state is tied to this canvas while the user works with it.
      this.canvas.Focus();

      if (e.ClickCount == 1)
      {
        // Starts a drag; canvas_MouseMove measures each step from this point.
        this.MouseLeftButtonDownPosition = e.GetPosition(this.canvas);
      }
      else if (e.ClickCount == 2)
      {
        // A double click restores the centred, unzoomed view without rebuilding the figures.
        this.CenterFigures();
        this.Scale = 1;
        TransformFigures();
      }
    }

    private void canvas_MouseMove(object sender, MouseEventArgs e)
    {
      if (Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
      {
        // Example: a press at (100,100) followed by a move to (110,95) shifts the pan by (+10,-5).
        Point position = e.GetPosition(this.canvas);
        this.TranslateX += position.X - this.MouseLeftButtonDownPosition.X;
        this.TranslateY += position.Y - this.MouseLeftButtonDownPosition.Y;
        this.MouseLeftButtonDownPosition = position;

        this.TransformFigures();
      }
    }

    private void canvas_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Each wheel event pans 5 pixels; only the sign of Delta matters, not its size.
      int translateDelta = 5;

      if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) // Scale
      {
        // Example: a Scale of 0.25 stepped down gives 0.175, which is raised to the floor of 0.2.
        // Zooming in has no upper limit.
        this.Scale += e.Delta > 0 ? 0.075 : -0.075;

        if (this.Scale < 0.2)
          this.Scale = 0.2;

        this.TransformFigures();
      }
      else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) // Move left/right
      {
        this.TranslateX += e.Delta > 0 ? translateDelta : -translateDelta;
        this.TransformFigures();

      }
      else if (Keyboard.Modifiers == ModifierKeys.None) // Move up/down
      {
        // With no modifier held, rolling the wheel up moves the content down. Any other modifier
        // combination does nothing.
        this.TranslateY += e.Delta > 0 ? translateDelta : -translateDelta;
        this.TransformFigures();
      }
    }

    private void canvas_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Before the control is loaded, each resize recentres the drawing. After that, the pan
      // offset is kept, so only the fitted size follows the canvas.
      if (!this.IsLoaded)
        this.CenterFigures();

      this.TransformFigures();
    }
  }
}
