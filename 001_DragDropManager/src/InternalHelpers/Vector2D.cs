/*
 * Mutable internal pair of double coordinates.
 */
using System.Windows;

namespace DragDropManager.InternalHelpers
{
    struct Vector2D
    {
        double x;
        double y;

        /// <summary>
        /// Chaining to this() zeroes both fields, which struct rules require before the property
        /// setters may run.
        /// </summary>
        internal Vector2D(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        internal double X
        {
            get { return x; }
            set { x = value; }
        }

        internal double Y
        {
            get { return y; }
            set { y = value; }
        }
    }
}
