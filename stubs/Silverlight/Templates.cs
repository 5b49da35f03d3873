// Stand-in for the Silverlight runtime: styles and visual states.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;

namespace System.Windows
{
    [ContentProperty("Setters")]
    public sealed class Style : DependencyObject
    {
        private Type targetType;
        private Collection<Setter> setters = new Collection<Setter>();

        public Type TargetType { get { return targetType; } set { targetType = value; } }
        public Collection<Setter> Setters { get { return setters; } }
    }

    public sealed class Setter : DependencyObject
    {
        private DependencyProperty property;
        private object value;

        public DependencyProperty Property { get { return property; } set { property = value; } }
        public object Value { get { return value; } set { this.value = value; } }
    }

    public sealed class VisualState : DependencyObject
    {
        private string name;

        public string Name { get { return name; } set { name = value; } }
    }

    [ContentProperty("States")]
    public sealed class VisualStateGroup : DependencyObject
    {
        private string name;
        private Collection<VisualState> states = new Collection<VisualState>();
        private VisualState currentState;

        public string Name { get { return name; } set { name = value; } }
        public Collection<VisualState> States { get { return states; } }
        public VisualState CurrentState { get { return currentState; } }

        internal void SetCurrentState(VisualState state)
        {
            currentState = state;
        }
    }

    public static class VisualStateManager
    {
        public static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), null);

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            IList groups = (IList)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
            {
                groups = new Collection<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }

        /// <summary>
        /// Makes the state the current one of its group in the control's template; false where
        /// the control has no template or the template no such state.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // useTransitions is ignored and no storyboard runs, so the state only becomes its
            // group's CurrentState. Silverlight also starts the state's Storyboard and any
            // transition into it.
            if (control.templateRoot == null)
                return false;
            foreach (VisualStateGroup group in GetVisualStateGroups(control.templateRoot))
            {
                foreach (VisualState state in group.States)
                {
                    if (state.Name == stateName)
                    {
                        group.SetCurrentState(state);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
