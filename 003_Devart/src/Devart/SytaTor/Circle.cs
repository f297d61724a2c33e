/*
 * Computes the circle through three points from the intersection of two perpendicular bisectors;
 * collinear points leave the default center and zero radius.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Devart.SytaTor
{
	struct Circle
	{

		public Circle(Point p1, Point p2, Point p3)
		{
			// Starting from the default value sets every auto-property, so the collinear path
			// still returns a complete struct.
			this = new Circle();

			const double epsilon = 1e-6;

			// See if the points are collinear.
			double a = p2.X * p2.X + p2.Y * p2.Y;
			double b = (p1.X * p1.X + p1.Y * p1.Y - a) / 2;
			double c = (a - p3.X * p3.X - p3.Y * p3.Y) / 2;

			// A near-zero determinant means the bisectors are parallel.
			double det = (p1.X - p2.X) * (p2.Y - p3.Y) - (p2.X - p3.X) * (p1.Y - p2.Y);
			if (Math.Abs(det) > epsilon)
			{
				// Get the intersection.
				det = 1 / det;
				double x = (b * (p2.Y - p3.Y) - c * (p1.Y - p2.Y)) * det;
				double y = ((p1.X - p2.X) * c - (p2.X - p3.X) * b) * det;
				// The radius is the distance from the computed center to p1.
				double d = Math.Sqrt((x - p1.X) * (x - p1.X) + (y - p1.Y) * (y - p1.Y));

				Center = new Point { X = x, Y = y };
				Radius = d;
			}
		}

		public Point Center { get; private set; }
		public double Radius { get; private set; }
	}	 
}
