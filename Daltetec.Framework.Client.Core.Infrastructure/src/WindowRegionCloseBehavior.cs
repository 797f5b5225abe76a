/*
 * Defines two attached boolean flags, IsClosed and IsClosing, that any element can carry to record
 * a window's closing state. Both default to false, and nothing here reacts when they change, so
 * readers must query them through the getters.
 */
using System.Windows;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public static class WindowRegionCloseBehavior
    {
        public static readonly DependencyProperty IsClosedProperty = DependencyProperty.RegisterAttached("IsClosed", typeof(bool), typeof(WindowRegionCloseBehavior), new PropertyMetadata(false));
        public static bool GetIsClosed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsClosedProperty);
        }

        public static void SetIsClosed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsClosedProperty, value);
        }

        /// <summary>
        /// This flag is independent of IsClosed: setting one never changes the other.
        /// </summary>
        public static readonly DependencyProperty IsClosingProperty = DependencyProperty.RegisterAttached("IsClosing", typeof(bool), typeof(WindowRegionCloseBehavior), new PropertyMetadata(false));
        public static bool GetIsClosing(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsClosingProperty);
        }

        public static void SetIsClosing(DependencyObject obj, bool value)
        {
            obj.SetValue(IsClosingProperty, value);
        }
    }
}
