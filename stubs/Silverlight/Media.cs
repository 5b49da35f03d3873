// Stand-in for the Silverlight runtime: render transforms, hit testing and storyboards.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    /// <summary>
    /// The mapping of a transform: a scale, then an offset. The stand-in has no rotation or skew,
    /// so this is all its transforms need. Row vectors, so a * b applies a first.
    /// </summary>
    internal struct Matrix
    {
        internal static readonly Matrix Identity = new Matrix(1, 1, 0, 0);

        private double m11;
        private double m22;
        private double offsetX;
        private double offsetY;

        internal Matrix(double m11, double m22, double offsetX, double offsetY)
        {
            this.m11 = m11;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }

        internal Matrix Inverse { get { return new Matrix(1 / m11, 1 / m22, -offsetX / m11, -offsetY / m22); } }

        internal static Matrix Translation(double x, double y)
        {
            return new Matrix(1, 1, x, y);
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix(a.m11 * b.m11, a.m22 * b.m22, a.offsetX * b.m11 + b.offsetX, a.offsetY * b.m22 + b.offsetY);
        }

        internal Point Transform(Point point)
        {
            return new Point(point.X * m11 + offsetX, point.Y * m22 + offsetY);
        }
    }

    public abstract class Transform : DependencyObject
    {
        internal abstract Matrix Value { get; }
    }

    public sealed class TranslateTransform : Transform
    {
        /// <summary>
        /// X and Y are plain fields here, as are ScaleTransform's four properties, so no
        /// property-changed callback reaches them. In Silverlight they are dependency properties.
        /// </summary>
        private double x;
        private double y;

        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }

        internal override Matrix Value { get { return Matrix.Translation(x, y); } }
    }

    public sealed class ScaleTransform : Transform
    {
        private double scaleX = 1;
        private double scaleY = 1;
        private double centerX;
        private double centerY;

        public double ScaleX { get { return scaleX; } set { scaleX = value; } }
        public double ScaleY { get { return scaleY; } set { scaleY = value; } }
        public double CenterX { get { return centerX; } set { centerX = value; } }
        public double CenterY { get { return centerY; } set { centerY = value; } }

        internal override Matrix Value { get { return new Matrix(scaleX, scaleY, centerX - centerX * scaleX, centerY - centerY * scaleY); } }
    }

    /// <summary>
    /// Applies its children in order.
    /// </summary>
    public sealed class TransformGroup : Transform
    {
        private Collection<Transform> children = new Collection<Transform>();

        public Collection<Transform> Children { get { return children; } }

        internal override Matrix Value
        {
            get
            {
                Matrix value = Matrix.Identity;
                foreach (Transform child in children)
                    value = value * child.Value;
                return value;
            }
        }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            UIElement element = reference as UIElement;
            return element == null ? null : element.visualParent;
        }

        /// <summary>
        /// The elements of the subtree whose box holds the page point, the topmost first.
        /// </summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            List<UIElement> hits = new List<UIElement>();
            Collect(subtree, intersectingPoint, hits);
            hits.Reverse();
            return hits;
        }

        /// <summary>
        /// Every element whose layout box holds the point counts as a hit, even a panel with a null
        /// Background. Silverlight hits only drawn content and skips elements that are collapsed or
        /// have IsHitTestVisible set to false.
        /// </summary>
        private static void Collect(UIElement element, Point point, List<UIElement> hits)
        {
            FrameworkElement frameworkElement = (FrameworkElement)element;
            Point local = frameworkElement.ToPage.Inverse.Transform(point);
            Size size = frameworkElement.LayoutSize;
            if (local.X >= 0 && local.Y >= 0 && local.X < size.Width && local.Y < size.Height)
                hits.Add(element);
            foreach (UIElement child in element.PaintedChildren)
                Collect(child, point, hits);
        }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// The pages' storyboards animate nothing, so beginning one has nothing to run.
    /// </summary>
    public sealed class Storyboard : DependencyObject
    {
        public void Begin()
        {
        }
    }
}
