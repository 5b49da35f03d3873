// Stand-in for the Silverlight runtime: UIElement and FrameworkElement, the element tree, the
// input events and the plain layout that places each element on the page.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Silverlight.Hosting;

namespace System.Windows
{
    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);
        public static readonly DependencyProperty RenderTransformOriginProperty = DependencyProperty.Register("RenderTransformOrigin", typeof(Point), typeof(UIElement), null);

        internal DependencyObject parent;
        internal UIElement visualParent;

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;

        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public Transform RenderTransform { get { return (Transform)GetValue(RenderTransformProperty); } set { SetValue(RenderTransformProperty, value); } }
        public Point RenderTransformOrigin { get { return (Point)GetValue(RenderTransformOriginProperty); } set { SetValue(RenderTransformOriginProperty, value); } }

        /// <summary>
        /// CaptureMouse always succeeds here and takes capture from any element that held it.
        /// Silverlight's CaptureMouse can return false, for example when another element already
        /// holds capture or no mouse button is pressed.
        /// </summary>
        public bool CaptureMouse()
        {
            Plugin.captured = this;
            return true;
        }

        public void ReleaseMouseCapture()
        {
            if (Plugin.captured == this)
                Plugin.captured = null;
        }

        #region element tree

        internal virtual IEnumerable<UIElement> VisualChildren { get { return new UIElement[0]; } }

        /// <summary>
        /// The visual children from the lowest to the topmost: by Canvas.ZIndex, then in order.
        /// </summary>
        internal List<UIElement> PaintedChildren
        {
            get
            {
                List<UIElement> children = new List<UIElement>(VisualChildren);
                foreach (UIElement child in children)
                    child.visualParent = this;
                return children.OrderBy(child => Canvas.GetZIndex(child)).ToList();
            }
        }

        /// <summary>
        /// An element has one parent: adding it under a second one throws, as in Silverlight.
        /// </summary>
        internal static void SetParent(DependencyObject parent, UIElement child)
        {
            if (parent != null && child.parent != null)
                throw new InvalidOperationException("Element is already the child of another element.");
            child.parent = parent;
            child.visualParent = parent as UIElement;
        }

        internal static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is UIElement)
                SetParent(null, (UIElement)e.OldValue);
            if (e.NewValue is UIElement)
                SetParent(d, (UIElement)e.NewValue);
        }

        /// <summary>
        /// The element and its visual ancestors: the route of a bubbling event.
        /// </summary>
        internal static List<UIElement> Route(UIElement element)
        {
            List<UIElement> route = new List<UIElement>();
            for (; element != null; element = element.visualParent)
                route.Add(element);
            return route;
        }

        #endregion

        #region raising the events

        internal void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (MouseLeftButtonDown != null)
                MouseLeftButtonDown(this, e);
        }

        internal void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (MouseLeftButtonUp != null)
                MouseLeftButtonUp(this, e);
        }

        internal void OnMouseMove(MouseEventArgs e)
        {
            if (MouseMove != null)
                MouseMove(this, e);
        }

        internal void OnMouseEnter(MouseEventArgs e)
        {
            if (MouseEnter != null)
                MouseEnter(this, e);
        }

        internal void OnMouseLeave(MouseEventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }

        internal void OnKeyUp(KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e);
        }

        internal void OnGotFocus(RoutedEventArgs e)
        {
            if (GotFocus != null)
                GotFocus(this, e);
        }

        #endregion
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));
        public static readonly DependencyProperty CursorProperty = DependencyProperty.Register("Cursor", typeof(Cursor), typeof(FrameworkElement), null);

        private string name;
        private ResourceDictionary resources;
        internal Dictionary<string, object> names;
        internal Size lastSize;

        public event SizeChangedEventHandler SizeChanged;

        public string Name { get { return name; } set { name = value; } }
        public DependencyObject Parent { get { return parent; } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double Height { get { return (double)GetValue(HeightProperty); } set { SetValue(HeightProperty, value); } }
        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
        public HorizontalAlignment HorizontalAlignment { get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); } set { SetValue(HorizontalAlignmentProperty, value); } }
        public VerticalAlignment VerticalAlignment { get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); } set { SetValue(VerticalAlignmentProperty, value); } }
        public Cursor Cursor { get { return (Cursor)GetValue(CursorProperty); } set { SetValue(CursorProperty, value); } }

        public ResourceDictionary Resources
        {
            get
            {
                if (resources == null)
                    resources = new ResourceDictionary();
                return resources;
            }
        }

        /// <summary>
        /// Looks the name up in the names of the XAML that this element or its nearest ancestor
        /// was loaded from.
        /// </summary>
        public object FindName(string name)
        {
            for (FrameworkElement element = this; element != null; element = element.parent as FrameworkElement)
            {
                if (element.names != null)
                {
                    object found;
                    element.names.TryGetValue(name, out found);
                    return found;
                }
            }
            return null;
        }

        public virtual void OnApplyTemplate()
        {
        }

        internal void OnSizeChanged(SizeChangedEventArgs e)
        {
            if (SizeChanged != null)
                SizeChanged(this, e);
        }

        #region layout

        /// <summary>
        /// Width and Height where set; else the root has the plug-in's size, a child of a Canvas
        /// none, a child of a StackPanel its width, and any other child fills its parent, less
        /// its margin.
        /// </summary>
        internal Size LayoutSize
        {
            // No measure pass runs here: content never sizes an element, and HorizontalAlignment
            // and VerticalAlignment are never read. A child of a Canvas with no Width is therefore
            // 0 wide, a StackPanel child with no Height is 0 high, and a centered element still
            // fills its slot. In Silverlight each of these takes the size its content asks for.
            get
            {
                FrameworkElement parentElement = visualParent as FrameworkElement;
                Size slot = new Size(0, 0);
                if (parentElement == null && this == Plugin.Root)
                    slot = Plugin.size;
                else if (parentElement != null && !(parentElement is Canvas))
                    slot = parentElement.LayoutSize;
                if (parentElement is StackPanel)
                    slot.Height = 0;
                Thickness margin = Margin;
                return new Size(double.IsNaN(Width) ? Math.Max(0, slot.Width - margin.Left - margin.Right) : Width,
                                double.IsNaN(Height) ? Math.Max(0, slot.Height - margin.Top - margin.Bottom) : Height);
            }
        }

        /// <summary>
        /// Where the element stands in its parent before its render transform: Margin, plus
        /// Canvas.Left/Top in a Canvas, below the earlier children in a StackPanel.
        /// </summary>
        internal Point LayoutOffset
        {
            // Alignment never moves an element here, and a StackPanel always stacks its children
            // downward. Silverlight centers or end-aligns an element within its slot and honours a
            // StackPanel's Orientation, including horizontal stacking.
            get
            {
                Point offset = new Point(Margin.Left, Margin.Top);
                if (visualParent is Canvas)
                    offset = new Point(offset.X + Canvas.GetLeft(this), offset.Y + Canvas.GetTop(this));
                if (visualParent is StackPanel)
                {
                    // Every StackPanel child is cast to FrameworkElement here, so a child that is
                    // only a UIElement throws InvalidCastException when any later sibling is
                    // placed.
                    foreach (FrameworkElement sibling in ((StackPanel)visualParent).Children)
                    {
                        if (sibling == this)
                            break;
                        offset.Y += sibling.LayoutSize.Height + sibling.Margin.Top + sibling.Margin.Bottom;
                    }
                }
                return offset;
            }
        }

        /// <summary>
        /// Maps the element's own coordinates to the page's: its render transform around
        /// RenderTransformOrigin, its offset, then its parent's mapping.
        /// </summary>
        internal Matrix ToPage
        {
            get
            {
                Matrix matrix = Matrix.Identity;
                if (RenderTransform != null)
                {
                    Size size = LayoutSize;
                    double originX = RenderTransformOrigin.X * size.Width;
                    double originY = RenderTransformOrigin.Y * size.Height;
                    matrix = Matrix.Translation(-originX, -originY) * RenderTransform.Value * Matrix.Translation(originX, originY);
                }
                matrix = matrix * Matrix.Translation(LayoutOffset.X, LayoutOffset.Y);
                FrameworkElement parentElement = visualParent as FrameworkElement;
                return parentElement == null ? matrix : matrix * parentElement.ToPage;
            }
        }

        #endregion
    }
}
