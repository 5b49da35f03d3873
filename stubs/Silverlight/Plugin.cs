// Stand-in for the Silverlight plug-in: the calls with which the host page starts an application,
// sizes the plug-in, runs queued work and layout, delivers input and shows the view. Not a
// Silverlight namespace: the project's code does not call it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Silverlight.Hosting
{
    public static class Plugin
    {
        internal static Size size = new Size(800, 600);
        internal static UIElement captured;
        private static Button pressedButton;
        private static List<UIElement> pointerOver = new List<UIElement>();
        private static SynchronizationContext previousContext;
        private static TextWriter output;

        /// <summary>
        /// Where the page's scripts (HtmlPage.Window.Eval) are printed.
        /// </summary>
        public static TextWriter Output { get { return output; } set { output = value; } }

        internal static UIElement Root { get { return Application.Current == null ? null : Application.Current.RootVisual; } }

        /// <summary>
        /// Runs the application in the page: Host.Source is the package's address, the calling
        /// thread becomes the UI thread, Startup is raised, then queued work and layout run.
        /// </summary>
        public static void Start(Application application, Uri source)
        {
            HtmlPage.IsEnabled = true;
            application.Host.Source = source;
            previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            Guard(application.OnStartup);
            Run();
        }

        /// <summary>
        /// Raises Exit and leaves the page.
        /// </summary>
        public static void Stop()
        {
            Guard(Application.Current.OnExit);
            HtmlPage.IsEnabled = false;
            captured = null;
            pressedButton = null;
            pointerOver.Clear();
            FocusManager.focused = null;
            SynchronizationContext.SetSynchronizationContext(previousContext);
        }

        public static void SetSize(double width, double height)
        {
            size = new Size(width, height);
        }

        /// <summary>
        /// Runs the queued work, then a layout pass.
        /// </summary>
        public static void Run()
        {
            while (Dispatcher.RunNext(0))
            {
            }
            Layout();
        }

        /// <summary>
        /// Runs work as it comes, each with a layout pass, until none has come for the timeout.
        /// </summary>
        public static void WaitIdle(int millisecondsTimeout)
        {
            while (Dispatcher.RunNext(millisecondsTimeout))
                Layout();
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Application.OnUnhandledException(ex);
            }
        }

        #region layout

        /// <summary>
        /// Applies templates and raises SizeChanged where an element's size changed, the first
        /// time from 0x0.
        /// </summary>
        private static void Layout()
        {
            if (Root != null)
                Guard(delegate { Arrange(Root); });
        }

        private static void Arrange(UIElement element)
        {
            if (element is Control)
                ((Control)element).ApplyTemplateOnce();
            FrameworkElement frameworkElement = (FrameworkElement)element;
            Size newSize = frameworkElement.LayoutSize;
            if (newSize.Width != frameworkElement.lastSize.Width || newSize.Height != frameworkElement.lastSize.Height)
            {
                frameworkElement.lastSize = newSize;
                frameworkElement.OnSizeChanged(new SizeChangedEventArgs());
            }
            foreach (UIElement child in element.PaintedChildren)
                Arrange(child);
        }

        #endregion

        #region input

        private static UIElement HitTest(Point point)
        {
            return Root == null ? null : VisualTreeHelper.FindElementsInHostCoordinates(point, Root).FirstOrDefault();
        }

        private static UIElement Target(Point point)
        {
            return captured ?? HitTest(point);
        }

        /// <summary>
        /// The nearest enabled Control at or above the element takes the focus, then the press
        /// bubbles from it.
        /// </summary>
        public static void MouseDown(double x, double y)
        {
            Guard(delegate
            {
                Point point = new Point(x, y);
                List<UIElement> route = UIElement.Route(Target(point));
                Control control = route.OfType<Control>().FirstOrDefault(candidate => candidate.IsEnabled);
                if (control != null)
                    control.Focus();
                pressedButton = route.OfType<Button>().FirstOrDefault();
                MouseButtonEventArgs e = new MouseButtonEventArgs(point);
                foreach (UIElement element in route)
                    element.OnMouseLeftButtonDown(e);
            });
        }

        /// <summary>
        /// MouseEnter and MouseLeave go to the elements that the pointer (or the element holding
        /// capture) newly has under it or no longer has; then the move bubbles.
        /// </summary>
        public static void MouseMove(double x, double y)
        {
            Guard(delegate
            {
                Point point = new Point(x, y);
                List<UIElement> over = UIElement.Route(Target(point));
                List<UIElement> left = pointerOver.Except(over).ToList();
                List<UIElement> entered = over.Except(pointerOver).ToList();
                pointerOver = over;
                MouseEventArgs e = new MouseEventArgs(point);
                foreach (UIElement element in left)
                    element.OnMouseLeave(e);
                foreach (UIElement element in entered)
                    element.OnMouseEnter(e);
                foreach (UIElement element in over)
                    element.OnMouseMove(e);
            });
        }

        /// <summary>
        /// The release bubbles; a Button raises Click when released over it after a press on it.
        /// </summary>
        public static void MouseUp(double x, double y)
        {
            Guard(delegate
            {
                Point point = new Point(x, y);
                Button button = pressedButton;
                pressedButton = null;
                MouseButtonEventArgs e = new MouseButtonEventArgs(point);
                foreach (UIElement element in UIElement.Route(Target(point)))
                    element.OnMouseLeftButtonUp(e);
                if (button != null && UIElement.Route(HitTest(point)).Contains(button))
                    button.OnClick();
            });
        }

        /// <summary>
        /// A key release bubbles from the focused element.
        /// </summary>
        public static void KeyUp(int platformKeyCode)
        {
            Guard(delegate
            {
                KeyEventArgs e = new KeyEventArgs(platformKeyCode);
                foreach (UIElement element in UIElement.Route(FocusManager.GetFocusedElement() as UIElement))
                    element.OnKeyUp(e);
            });
        }

        #endregion

        #region view

        /// <summary>
        /// One line per element of the visual tree, indented by depth: type, #name, box on the
        /// page, z=N where Canvas.ZIndex is set, text or string Content, visual states.
        /// </summary>
        public static void Show(TextWriter writer)
        {
            if (Root != null)
                Show(writer, Root, 0);
        }

        private static void Show(TextWriter writer, UIElement element, int depth)
        {
            FrameworkElement frameworkElement = (FrameworkElement)element;
            StringBuilder line = new StringBuilder(new string(' ', depth * 2) + element.GetType().Name);
            if (!string.IsNullOrEmpty(frameworkElement.Name))
                line.Append(" #" + frameworkElement.Name);
            Size layoutSize = frameworkElement.LayoutSize;
            Matrix toPage = frameworkElement.ToPage;
            Point from = toPage.Transform(new Point(0, 0));
            Point to = toPage.Transform(new Point(layoutSize.Width, layoutSize.Height));
            line.AppendFormat(CultureInfo.InvariantCulture, " {0:0.##},{1:0.##} {2:0.##}x{3:0.##}",
                              Math.Min(from.X, to.X), Math.Min(from.Y, to.Y), Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y));
            if (element.ReadLocalValue(Canvas.ZIndexProperty) != DependencyProperty.UnsetValue)
                line.Append(" z=" + Canvas.GetZIndex(element));
            string text = element is TextBlock ? ((TextBlock)element).Text : element is ContentControl ? ((ContentControl)element).Content as string : null;
            if (text != null)
                line.Append(" \"" + text.Replace("\n", "\\n") + "\"");
            Control control = element as Control;
            if (control != null && control.templateRoot != null)
            {
                IEnumerable<string> states = VisualStateManager.GetVisualStateGroups(control.templateRoot).Cast<VisualStateGroup>()
                    .Where(group => group.CurrentState != null).Select(group => group.CurrentState.Name);
                line.Append(" [" + string.Join(", ", states) + "]");
            }
            writer.WriteLine(line);
            foreach (UIElement child in element.PaintedChildren)
                Show(writer, child, depth + 1);
        }

        #endregion
    }
}
