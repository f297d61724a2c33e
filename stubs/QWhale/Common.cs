// Stand-in for the QWhale syntax editor (not served): QWhale.Common, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace QWhale.Common
{
  public enum EditBorderStyle { None, FixedSingle, Fixed3D, System }

  /// <summary>A text range from StartPoint to EndPoint (X = column, Y = line).</summary>
  public interface IRange
  {
    Point StartPoint { get; set; }
    Point EndPoint { get; set; }
  }

  /// <summary>A plain text range.</summary>
  public class Range : IRange
  {
    public Range() { }
    public Range(Point startPoint, Point endPoint) { StartPoint = startPoint; EndPoint = endPoint; }
    public Range(int startX, int startY, int endX, int endY) : this(new Point(startX, startY), new Point(endX, endY)) { }
    public Point StartPoint { get; set; }
    public Point EndPoint { get; set; }
    public bool IsEmpty => StartPoint == EndPoint;
  }

  /// <summary>Receives the change notifications of a text source.</summary>
  public interface INotifier
  {
    void Notification(object sender, EventArgs e);
  }

  public interface INavigate
  {
    Point Position { get; set; }
  }

}
