// Stand-in for the Silverlight runtime: mouse and keyboard events, cursors and focus.
namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        private Point position;

        internal MouseEventArgs(Point position)
        {
            this.position = position;
        }

        /// <summary>
        /// The pointer in the element's own coordinates, before its render transform; with null,
        /// on the page.
        /// </summary>
        public Point GetPosition(UIElement relativeTo)
        {
            if (relativeTo == null)
                return position;
            return ((FrameworkElement)relativeTo).ToPage.Inverse.Transform(position);
        }
    }

    public sealed class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point position)
            : base(position)
        {
        }
    }

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        private int platformKeyCode;

        internal KeyEventArgs(int platformKeyCode)
        {
            this.platformKeyCode = platformKeyCode;
        }

        public int PlatformKeyCode { get { return platformKeyCode; } }
    }

    /// <summary>
    /// A Cursor here is a bare object with no shape: Hand and Arrow differ only by reference, and
    /// setting one changes nothing. In Silverlight the cursor sets the pointer the user sees.
    /// </summary>
    public sealed class Cursor
    {
        internal Cursor()
        {
        }
    }

    public static class Cursors
    {
        private static readonly Cursor hand = new Cursor();
        private static readonly Cursor arrow = new Cursor();

        public static Cursor Hand { get { return hand; } }
        public static Cursor Arrow { get { return arrow; } }
    }

    public static class FocusManager
    {
        internal static object focused;

        public static object GetFocusedElement()
        {
            return focused;
        }
    }
}
