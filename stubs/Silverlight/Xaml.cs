// Stand-in for the Silverlight runtime: the XAML loader behind Application.LoadComponent, the
// default style and templates.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        private string name;

        public ContentPropertyAttribute(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }
    }

    internal sealed class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly string[] PresentationNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation" };

        private object root;
        private Assembly assembly;
        private ContentControl templatedParent;
        private Type targetType;
        private Dictionary<string, object> names = new Dictionary<string, object>();

        /// <summary>
        /// Builds the element's tree onto root, or onto a new object where root is null. Events
        /// go to root's methods of that name; clr-namespace without an assembly means assembly.
        /// </summary>
        internal static object Load(XElement element, object root, Assembly assembly, ContentControl templatedParent)
        {
            XamlLoader loader = new XamlLoader();
            loader.root = root;
            loader.assembly = assembly;
            loader.templatedParent = templatedParent;
            object result = loader.Create(element, root);
            if (result is FrameworkElement)
                ((FrameworkElement)result).names = loader.names;
            return result;
        }

        private object Create(XElement element, object existing)
        {
            object obj = existing ?? Activator.CreateInstance(ResolveType(element.Name));
            if (obj is ContentPresenter)
                ((ContentPresenter)obj).templatedParent = templatedParent;
            foreach (XAttribute attribute in element.Attributes())
                if (!attribute.IsNamespaceDeclaration)
                    SetAttribute(obj, attribute, element);
            if (obj is ControlTemplate)
            {
                ((ControlTemplate)obj).content = element.Elements().First();
                ((ControlTemplate)obj).assembly = assembly;
                return obj;
            }
            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                    AddContent(obj, Create(child, null), child);
                else
                    SetPropertyElement(obj, child, dot);
            }
            return obj;
        }

        private void SetAttribute(object obj, XAttribute attribute, XElement element)
        {
            string name = attribute.Name.LocalName;
            if (attribute.Name.Namespace == X)
            {
                if (name == "Name")
                {
                    names[attribute.Value] = obj;
                    PropertyInfo nameProperty = obj.GetType().GetProperty("Name");
                    if (nameProperty != null)
                        nameProperty.SetValue(obj, attribute.Value);
                }
                return;
            }
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                Type owner = ResolveTypeName(name.Substring(0, dot), element);
                DependencyProperty attached = (DependencyProperty)owner.GetField(name.Substring(dot + 1) + "Property").GetValue(null);
                ((DependencyObject)obj).SetValue(attached, Convert(attribute.Value, attached.PropertyType, element));
                return;
            }
            EventInfo eventInfo = obj.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                MethodInfo handler = root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                eventInfo.AddEventHandler(obj, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, handler));
                return;
            }
            // An attribute that names no property, event or attached property ends here in a
            // NullReferenceException. Silverlight's parser throws a XamlParseException instead.
            PropertyInfo property = obj.GetType().GetProperty(name);
            object value = Convert(attribute.Value, property.PropertyType, element);
            if (value is Type)
                targetType = (Type)value;
            property.SetValue(obj, value);
        }

        /// <summary>
        /// Owner.Property: an attached collection (Owner.GetProperty), a collection property to
        /// add to, or a property to set.
        /// </summary>
        private void SetPropertyElement(object obj, XElement element, int dot)
        {
            string name = element.Name.LocalName.Substring(dot + 1);
            Type owner = ResolveType(element.Name.Namespace + element.Name.LocalName.Substring(0, dot));
            MethodInfo getter = owner.GetMethod("Get" + name, BindingFlags.Public | BindingFlags.Static);
            PropertyInfo property = obj.GetType().GetProperty(name);
            object value = getter != null ? getter.Invoke(null, new object[] { obj }) : property.GetValue(obj);
            foreach (XElement child in element.Elements())
            {
                object item = Create(child, null);
                if (value is IList || value is ResourceDictionary)
                    Add(value, item, child);
                else
                    property.SetValue(obj, item);
            }
        }

        private void AddContent(object obj, object item, XElement element)
        {
            object target = obj;
            if (!(obj is ResourceDictionary))
            {
                ContentPropertyAttribute content = (ContentPropertyAttribute)Attribute.GetCustomAttribute(obj.GetType(), typeof(ContentPropertyAttribute));
                PropertyInfo property = obj.GetType().GetProperty(content.Name);
                if (property.PropertyType.IsInstanceOfType(item))
                {
                    property.SetValue(obj, item);
                    return;
                }
                target = property.GetValue(obj);
            }
            Add(target, item, element);
        }

        /// <summary>
        /// A resource's key is its x:Key, else its x:Name, else (a Style) its TargetType.
        /// </summary>
        private static void Add(object collection, object item, XElement element)
        {
            ResourceDictionary dictionary = collection as ResourceDictionary;
            if (dictionary == null)
            {
                ((IList)collection).Add(item);
                return;
            }
            object key = (string)element.Attribute(X + "Key") ?? (string)element.Attribute(X + "Name");
            dictionary.Add(key ?? ((Style)item).TargetType, item);
        }

        /// <summary>
        /// Attribute text is converted as it stands. Markup extensions such as {StaticResource} or
        /// {Binding}, which Silverlight's XAML parser evaluates, get no special handling in this
        /// stub: they reach ChangeType as plain text.
        /// </summary>
        private object Convert(string text, Type type, XElement context)
        {
            if (type == typeof(Type))
                return ResolveTypeName(text, context);
            if (type == typeof(DependencyProperty))
                return targetType.GetField(text + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Thickness))
            {
                double[] lengths = text.Split(',').Select(length => double.Parse(length, CultureInfo.InvariantCulture)).ToArray();
                return lengths.Length == 1 ? new Thickness(lengths[0]) : new Thickness(lengths[0], lengths[1], lengths[2], lengths[3]);
            }
            if (type == typeof(object))
                return text;
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private Type ResolveTypeName(string text, XElement context)
        {
            int colon = text.IndexOf(':');
            XNamespace ns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(text.Substring(0, colon));
            return ResolveType(ns + text.Substring(colon + 1));
        }

        /// <summary>
        /// The presentation namespace names the runtime's types; clr-namespace:N[;assembly=A]
        /// names type N.Name of A, or of the loaded XAML's own assembly.
        /// </summary>
        private Type ResolveType(XName name)
        {
            if (name.NamespaceName == Presentation)
                return PresentationNamespaces.Select(ns => typeof(UIElement).Assembly.GetType(ns + "." + name.LocalName)).First(type => type != null);
            string[] parts = name.NamespaceName.Substring("clr-namespace:".Length).Split(';');
            Assembly source = parts.Length > 1 ? Assembly.Load(parts[1].Substring("assembly=".Length)) : assembly;
            return source.GetType(parts[0] + "." + name.LocalName, true);
        }
    }
}
