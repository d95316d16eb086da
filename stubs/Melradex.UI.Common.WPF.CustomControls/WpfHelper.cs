// Stand-in for the maker's UI library: visual tree look-ups.
using System.Windows;
using System.Windows.Media;

namespace Melradex.UI.Common.WPF.CustomControls
{
    public static class WpfHelper
    {
        /// <summary>
        /// The first descendant of type T, depth first; T may be an interface.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject parent) where T : class
        {
            if (parent == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? GetChildOfType<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The element itself or its nearest visual ancestor of type T; T may be an interface.
        /// </summary>
        public static T FindAncestorOrSelf<T>(DependencyObject element) where T : class
        {
            while (element != null)
            {
                if (element is T found)
                {
                    return found;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }
    }
}
