using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace MyGlobal.Helpers
{
    public static class DependencyPropertyCloner
    {
        /// <summary>
        /// A new element of the same type with the original's local dependency property values,
        /// the attached Canvas.Left/Top/ZIndex included. An element value, such as Content, is
        /// cloned in turn, as an element has one parent.
        /// </summary>
        public static FrameworkElement Clone(FrameworkElement element)
        {
            FrameworkElement clone = (FrameworkElement)Activator.CreateInstance(element.GetType());
            foreach (Type type in new Type[] { element.GetType(), typeof(Canvas) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    DependencyProperty property = field.GetValue(null) as DependencyProperty;
                    object value = property == null ? DependencyProperty.UnsetValue : element.ReadLocalValue(property);
                    if (value != DependencyProperty.UnsetValue)
                        clone.SetValue(property, value is FrameworkElement ? Clone((FrameworkElement)value) : value);
                }
            }
            return clone;
        }
    }
}
