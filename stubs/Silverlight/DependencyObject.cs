// Stand-in for the Silverlight runtime: dependency objects and properties.
using System.Collections.Generic;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        private object defaultValue;
        private PropertyChangedCallback propertyChangedCallback;

        public PropertyMetadata(object defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
            : this(null, propertyChangedCallback)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            this.defaultValue = defaultValue;
            this.propertyChangedCallback = propertyChangedCallback;
        }

        internal object DefaultValue { get { return defaultValue; } }
        internal PropertyChangedCallback PropertyChangedCallback { get { return propertyChangedCallback; } }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        private object oldValue;
        private object newValue;

        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public object OldValue { get { return oldValue; } }
        public object NewValue { get { return newValue; } }
    }

    public class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        private Type propertyType;
        private object defaultValue;
        private PropertyChangedCallback changedCallback;

        private DependencyProperty()
        {
        }

        internal Type PropertyType { get { return propertyType; } }
        internal object DefaultValue { get { return defaultValue; } }
        internal PropertyChangedCallback ChangedCallback { get { return changedCallback; } }

        /// <summary>
        /// Without a default in the metadata a value type defaults to its zero value, a reference
        /// type to null.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            DependencyProperty property = new DependencyProperty();
            property.propertyType = propertyType;
            if (typeMetadata != null)
            {
                property.defaultValue = typeMetadata.DefaultValue;
                property.changedCallback = typeMetadata.PropertyChangedCallback;
            }
            if (property.defaultValue == null && propertyType.IsValueType)
                property.defaultValue = Activator.CreateInstance(propertyType);
            return property;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }
    }

    public class DependencyObject
    {
        private Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        /// <summary>
        /// GetValue and SetValue have no thread check in this stub: any thread may read and write.
        /// Silverlight throws UnauthorizedAccessException when a dependency object is used off the
        /// thread that owns it.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (values.TryGetValue(dp, out value))
                return value;
            return dp.DefaultValue;
        }

        /// <summary>
        /// The property's changed callback runs only when the effective value changes.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            // SetValue also stores a value of any type without complaint. Silverlight rejects a
            // value that does not fit the property's type.
            object oldValue = GetValue(dp);
            values[dp] = value;
            if (dp.ChangedCallback != null && !Equals(oldValue, value))
                dp.ChangedCallback(this, new DependencyPropertyChangedEventArgs(oldValue, value));
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            if (values.TryGetValue(dp, out value))
                return value;
            return DependencyProperty.UnsetValue;
        }
    }
}
