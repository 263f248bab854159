/*
 * Finds elements in the WPF visual tree: either the first descendant of a given type or the
 * nearest ancestor of that type, and null when nothing matches.
 */
using System.Windows;

using System.Windows.Media;

namespace Single.Extensions
{
    public static class VisualTreeExtensions
    {

        public static T FindVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // The search is depth-first: a child is tested, then its subtree is searched
                // before the next sibling. So a match under the first child beats a direct second
                // child.
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    var childItem = FindVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }

            return null;
        }

        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            if (child == null)
                return null;

            T parent = null;
            var parentDependencyObject = VisualTreeHelper.GetParent(child);

            while (parentDependencyObject != null)
            {
                // The walk starts at the parent, so the child itself never matches. Only ancestors
                // that are FrameworkElements can match; others are stepped over.
                if (parentDependencyObject as FrameworkElement is T)
                {
                    parent = (T)parentDependencyObject;
                    break;
                }
                parentDependencyObject = VisualTreeHelper.GetParent(parentDependencyObject);
            }

            return parent;
        }

    }
}
