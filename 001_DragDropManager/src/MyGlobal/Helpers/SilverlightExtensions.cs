using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MyGlobal.Helpers
{
    public static class SilverlightExtensions
    {
        /// <summary>
        /// Gives the element's Canvas.ZIndex and raises it above its siblings.
        /// </summary>
        public static int GetZIndexAndSetMaxZIndex(FrameworkElement element)
        {
            int zIndex = Canvas.GetZIndex(element);
            int maxZIndex = zIndex;
            Panel parent = element.Parent as Panel;
            if (parent != null)
            {
                foreach (UIElement sibling in parent.Children)
                {
                    if (sibling != element)
                        maxZIndex = Math.Max(maxZIndex, Canvas.GetZIndex(sibling) + 1);
                }
            }
            Canvas.SetZIndex(element, maxZIndex);
            return zIndex;
        }

        /// <summary>
        /// The transform without its parts of that type, in groups too; an empty group where
        /// nothing is left, never null.
        /// </summary>
        public static Transform ExcludeTransform(Transform transform, Type excludedType)
        {
            TransformGroup remaining = new TransformGroup();
            TransformGroup group = transform as TransformGroup;
            if (group != null)
            {
                foreach (Transform child in group.Children)
                    remaining.Children.Add(ExcludeTransform(child, excludedType));
            }
            else if (transform != null && !excludedType.IsInstanceOfType(transform))
                remaining.Children.Add(transform);
            return remaining;
        }

        /// <summary>
        /// The topmost Panel above the element, or null.
        /// </summary>
        public static Panel GetFirstParentPanel(this FrameworkElement element)
        {
            Panel highestPanel = null;
            for (DependencyObject parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is Panel)
                    highestPanel = (Panel)parent;
            }
            return highestPanel;
        }

        public static void RemoveElementFromParentPanel(this FrameworkElement element)
        {
            Panel parent = element.Parent as Panel;
            if (parent != null)
                parent.Children.Remove(element);
        }

        /// <summary>
        /// The surfaces under the point of the page, the topmost first.
        /// </summary>
        public static Collection<Panel> GetSortedSurfacesByAbsoluteMousePos(this Point absoluteMousePos, IEnumerable<Panel> surfaces)
        {
            Collection<Panel> sortedSurfaces = new Collection<Panel>();
            if (surfaces == null)
                return sortedSurfaces;
            foreach (Panel panel in VisualTreeHelper.FindElementsInHostCoordinates(absoluteMousePos, Application.Current.RootVisual).OfType<Panel>())
            {
                if (surfaces.Contains(panel))
                    sortedSurfaces.Add(panel);
            }
            return sortedSurfaces;
        }

        public static Panel GetHighestSurfaceTarget(this Collection<Panel> sortedSurfaces)
        {
            return sortedSurfaces.FirstOrDefault();
        }

        /// <summary>
        /// Finds the panel or its nearest visual parent that implements the interface; false for
        /// a null panel.
        /// </summary>
        public static bool SelfOrParentVisualsImplementInterface<T>(this Panel panel, Type interfaceType, out T implementation)
        {
            for (DependencyObject visual = panel; visual != null; visual = VisualTreeHelper.GetParent(visual))
            {
                if (interfaceType.IsInstanceOfType(visual))
                {
                    implementation = (T)(object)visual;
                    return true;
                }
            }
            implementation = default(T);
            return false;
        }
    }
}
