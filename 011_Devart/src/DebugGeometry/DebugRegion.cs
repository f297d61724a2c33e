/*
 * Holds a start span, an end span and a rectangle of bounds.
 */
using System.Drawing;
using Devart.SytaTor.Debugger.SqlServer;

namespace DebugGeometry
{
	internal struct DebugRegion
	{
		public DebugSpan StartSpan;
		public DebugSpan EndSpan;
		public Rectangle Bounds;
	}
}
