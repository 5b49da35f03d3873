// Stand-in for the Silverlight runtime: the value types, event arguments and resources of
// System.Windows.
using System.Collections.Generic;

namespace System.Windows
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public struct Point
    {
        private double x;
        private double y;

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
    }

    public struct Size
    {
        private double width;
        private double height;

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// No check on negative values here, unlike Silverlight, where Size throws an
        /// ArgumentException for a negative width or height.
        /// </summary>
        public double Width { get { return width; } set { width = value; } }
        public double Height { get { return height; } set { height = value; } }
    }

    public struct Thickness
    {
        private double left;
        private double top;
        private double right;
        private double bottom;

        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        /// <summary>
        /// The sides are read-only in this stub, unlike Silverlight, where Thickness has a setter
        /// for each side.
        /// </summary>
        public double Left { get { return left; } }
        public double Top { get { return top; } }
        public double Right { get { return right; } }
        public double Bottom { get { return bottom; } }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// A missing key gives null.
    /// </summary>
    public class ResourceDictionary : DependencyObject
    {
        private Dictionary<object, object> items = new Dictionary<object, object>();

        /// <summary>
        /// Only a getter in this stub, unlike Silverlight, whose indexer also sets a value.
        /// </summary>
        public object this[object key]
        {
            get
            {
                object value;
                items.TryGetValue(key, out value);
                return value;
            }
        }

        public void Add(object key, object value)
        {
            items.Add(key, value);
        }

        public bool Contains(object key)
        {
            return items.ContainsKey(key);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        private string name;
        private string groupName;

        public string Name { get { return name; } set { name = value; } }
        public string GroupName { get { return groupName; } set { groupName = value; } }
    }
}
