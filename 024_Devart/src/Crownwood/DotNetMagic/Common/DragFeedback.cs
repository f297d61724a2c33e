using System.Drawing;

namespace Crownwood.DotNetMagic.Common
{
    // Not interface since caller needs a type to hold reference too
    public abstract class DragFeedback
    {
        // Public Methods
		public abstract void Start(VisualStyle style);
		public abstract void DragRectangle(Rectangle newRect);
        /// <summary>
        /// Same as DragRectangle, but for several outlines shown together.
        /// </summary>
        public abstract void DragRectangles(Rectangle[] newRects);
		public abstract void Quit();
    }
}
