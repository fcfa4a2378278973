using System.Drawing;

namespace RegionGeometry
{
    internal struct ShapeBounds
    {
        /// <summary>
        /// Bounding rectangle.
        /// </summary>
        public Rectangle Bounds;

        /// <summary>
        /// Label text.
        /// </summary>
        public string Label;
    }
}
