// Stand-in for the Silverlight runtime: the controls, panels and shapes that the pages use.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true, OnIsEnabledChanged));
        public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), null);

        private static Dictionary<Assembly, ResourceDictionary> themes = new Dictionary<Assembly, ResourceDictionary>();
        private object defaultStyleKey;
        private bool templateApplied;
        internal FrameworkElement templateRoot;

        public event DependencyPropertyChangedEventHandler IsEnabledChanged;

        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        /// <summary>
        /// Only a getter here, unlike Silverlight, where Template also has a setter.
        /// </summary>
        public ControlTemplate Template { get { return (ControlTemplate)GetValue(TemplateProperty); } }
        protected object DefaultStyleKey { get { return defaultStyleKey; } set { defaultStyleKey = value; } }

        /// <summary>
        /// A disabled control takes no focus. GotFocus bubbles from the control when the focus
        /// moves to it.
        /// </summary>
        public bool Focus()
        {
            // Any enabled control takes focus in this stub, unlike Silverlight, which also returns
            // false where the control is not visible or IsTabStop is false.
            if (!IsEnabled)
                return false;
            if (FocusManager.focused != this)
            {
                FocusManager.focused = this;
                RoutedEventArgs e = new RoutedEventArgs();
                foreach (UIElement element in Route(this))
                    element.OnGotFocus(e);
            }
            return true;
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control control = (Control)d;
            if (control.IsEnabledChanged != null)
                control.IsEnabledChanged(control, e);
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return templateRoot == null ? base.VisualChildren : new UIElement[] { templateRoot }; }
        }

        /// <summary>
        /// Run by the first layout pass that reaches the control: the default style of its
        /// DefaultStyleKey (themes/generic.xaml of that type's assembly) sets what has no local
        /// value, then the template, where there is one, is built and OnApplyTemplate called.
        /// </summary>
        internal void ApplyTemplateOnce()
        {
            if (templateApplied)
                return;
            templateApplied = true;
            Type key = defaultStyleKey as Type;
            if (key != null)
            {
                // Style values are stored here as local values, so ReadLocalValue returns them
                // afterwards, unlike Silverlight, where a value from a style is not local.
                Style style = Theme(key.Assembly)[key] as Style;
                if (style != null)
                    foreach (Setter setter in style.Setters)
                        if (ReadLocalValue(setter.Property) == DependencyProperty.UnsetValue)
                            SetValue(setter.Property, setter.Value);
            }
            if (Template == null)
                return;
            templateRoot = Template.LoadContent(this);
            templateRoot.visualParent = this;
            OnApplyTemplate();
        }

        private static ResourceDictionary Theme(Assembly assembly)
        {
            ResourceDictionary theme;
            if (!themes.TryGetValue(assembly, out theme))
            {
                using (Stream stream = assembly.GetManifestResourceStream("themes/generic.xaml"))
                    theme = stream == null ? new ResourceDictionary() : (ResourceDictionary)XamlLoader.Load(XElement.Load(stream), null, assembly, null);
                themes[assembly] = theme;
            }
            return theme;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(new PropertyChangedCallback(OnChildChanged)));

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        /// <summary>
        /// Without a template an element Content is shown as it is.
        /// </summary>
        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return templateRoot != null || !(Content is UIElement) ? base.VisualChildren : new UIElement[] { (UIElement)Content }; }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(new PropertyChangedCallback(OnChildChanged)));

        public UIElement Content { get { return (UIElement)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Content == null ? base.VisualChildren : new UIElement[] { Content }; }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
    }

    /// <summary>
    /// In a template it shows the templated control's Content.
    /// </summary>
    public class ContentPresenter : FrameworkElement
    {
        internal ContentControl templatedParent;

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return templatedParent == null || !(templatedParent.Content is UIElement) ? base.VisualChildren : new UIElement[] { (UIElement)templatedParent.Content }; }
        }
    }

    /// <summary>
    /// Its XAML is kept and built anew for each control that it is applied to.
    /// </summary>
    public sealed class ControlTemplate : DependencyObject
    {
        private Type targetType;
        internal XElement content;
        internal Assembly assembly;

        public Type TargetType { get { return targetType; } set { targetType = value; } }

        internal FrameworkElement LoadContent(Control templatedParent)
        {
            return (FrameworkElement)XamlLoader.Load(content, null, assembly, templatedParent as ContentControl);
        }
    }

    [ContentProperty("Child")]
    public class Viewbox : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                if (child != null)
                    SetParent(null, child);
                if (value != null)
                    SetParent(this, value);
                child = value;
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return child == null ? base.VisualChildren : new UIElement[] { child }; }
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        private UIElementCollection children;

        public Panel()
        {
            children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get { return children; } }

        internal override IEnumerable<UIElement> VisualChildren { get { return children; } }
    }

    /// <summary>
    /// Sets and clears the Parent of what it holds.
    /// </summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private Panel owner;

        internal UIElementCollection(Panel owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            UIElement.SetParent(owner, item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement.SetParent(null, this[index]);
            base.RemoveItem(index);
        }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), null);

        /// <summary>
        /// A null element throws NullReferenceException here, unlike Silverlight, which throws
        /// ArgumentNullException.
        /// </summary>
        public static double GetLeft(UIElement element)
        {
            return (double)element.GetValue(LeftProperty);
        }

        public static void SetLeft(UIElement element, double length)
        {
            element.SetValue(LeftProperty, length);
        }

        public static double GetTop(UIElement element)
        {
            return (double)element.GetValue(TopProperty);
        }

        public static void SetTop(UIElement element, double length)
        {
            element.SetValue(TopProperty, length);
        }

        public static int GetZIndex(UIElement element)
        {
            return (int)element.GetValue(ZIndexProperty);
        }

        public static void SetZIndex(UIElement element, int value)
        {
            element.SetValue(ZIndexProperty, value);
        }
    }

    /// <summary>
    /// No rows, columns, Grid.Row or Grid.Column here, unlike Silverlight's Grid.
    /// </summary>
    public class Grid : Panel
    {
    }

    /// <summary>
    /// No Orientation here, unlike Silverlight's StackPanel.
    /// </summary>
    public class StackPanel : Panel
    {
    }
}

namespace System.Windows.Shapes
{
    /// <summary>
    /// No Fill, Stroke or StrokeThickness here, unlike Silverlight's Shape.
    /// </summary>
    public class Shape : FrameworkElement
    {
    }

    public sealed class Ellipse : Shape
    {
    }

    public sealed class Rectangle : Shape
    {
    }

    /// <summary>
    /// No Data here, unlike Silverlight's Path.
    /// </summary>
    public sealed class Path : Shape
    {
    }
}
