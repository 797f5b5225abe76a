/*
 * Gives an element keyboard focus when its screen is shown, using two attached properties set on a
 * container: the element to focus first and the element focused last. FocusIfNeeded reads both
 * from the container and prefers the last focused element, falling back to the initial one. It
 * does nothing when no initial focus is set. An element that is not yet visible is watched through
 * IsVisible and focused on its first change, after which the watch is removed. Focusing is skipped
 * when the element cannot take focus or already holds or contains keyboard focus.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public static class FocusManager2
    {
        ///	<summary>  
        ///	Indicates that the element should be focused when the UI is displayed.Automatic keyboard focus.
        ///	</summary> 
        public static readonly DependencyProperty InitialFocusProperty =
            DependencyProperty.RegisterAttached("InitialFocus", typeof(IInputElement), typeof(FocusManager2), new PropertyMetadata(null));

        /// <summary>
        /// FocusIfNeeded reads this only when InitialFocus is also set on the same object. Nothing
        /// in this class writes it, so SetLastFocusedElement must be called from outside for focus
        /// to be restored.
        /// </summary>
        public static readonly DependencyProperty LastFocusedElementProperty =
            DependencyProperty.RegisterAttached("LastFocusedElement", typeof(IInputElement), typeof(FocusManager2), new PropertyMetadata(null));

        ///	<summary>	
        ///	Focuses an element if needed.	
        ///	</summary>	
        ///	<param name="o"&gt;The element to focus.&lt;/param&gt;	
        public static void FocusIfNeeded(DependencyObject o)
        {
            if (o == null)
            {
                return;
            }

            // The initial focus gates the whole method: a container with only LastFocusedElement
            // set gets no focus at all.
            if (GetInitialFocus(o) != null)
            {
                var lastFocusedElement = FocusManager2.GetLastFocusedElement(o);

                if (lastFocusedElement != null)
                {
                    TrySetFocus(lastFocusedElement);
                }
                else
                {
                    TrySetFocus(GetInitialFocus(o)); 
                }

            }
        }

        private static void TrySetFocus(IInputElement element)
        {
            var frameworkElement = element as FrameworkElement;

            if (frameworkElement != null)
            {
                // Focusing waits until the element becomes visible. The handler is static, so the
                // element itself arrives as the sender in OnIsVisibleChanged.
                if (frameworkElement.IsVisible)
                {
                    SetFocusToElement(frameworkElement);
                }
                else
                {
                    // Visiblity changes...
                    var dpd = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(FrameworkElement));
                    dpd.AddValueChanged(frameworkElement, OnIsVisibleChanged);
                }
            }
            else
            {
                SetFocusToElement(element);
            }
        }

        private static void SetFocusToElement(IInputElement element)
        {
            if (element.Focusable)
            {
                // Calling Focus on an element whose child already holds focus would move focus up
                // to the element, so this case returns early and the child keeps its focus.
                if (element.IsKeyboardFocusWithin || element.IsKeyboardFocused)
                {
                    return;
                }

                var successfulFocus = element.Focus();
            }
        }

        private static void OnIsVisibleChanged(object sender, EventArgs e)
        {
            var dpd = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(FrameworkElement));
            // The subscription fires once. It is removed before focusing, so later visibility
            // changes do not pull focus back to this element.
            dpd.RemoveValueChanged(sender, OnIsVisibleChanged);

            var element = sender as IInputElement;
            
            if (element != null)
            {
                SetFocusToElement(element);
            }
        }

        ///	<summary>	
        ///	Gets the initial focus.	
        ///	</summary>	
        ///	<param name="obj"&gt;The object.&lt;/param&gt;	
        ///	<returns&gt;The object with the initial focus.&lt;/returns&gt;	
        public static IInputElement GetInitialFocus(DependencyObject obj)
        {
            return (IInputElement)obj.GetValue(InitialFocusProperty);
        }

        ///	<summary>	
        ///	Sets the initial focus.	
        ///	</summary>	
        ///	<param name="obj"&gt;The object.&lt;/param&gt;	
        ///	<param name="value"&gt;The element to focus initially.&lt;/param&gt;	
        public static void SetInitialFocus(DependencyObject obj, IInputElement value)
        {
            obj.SetValue(InitialFocusProperty, value);
        }

        /// <summary>
        /// Gets the last focused element.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>The last focused element.</returns>
        public static IInputElement GetLastFocusedElement(DependencyObject obj)
        {
            return (IInputElement)obj.GetValue(LastFocusedElementProperty);
        }

        /// <summary>
        /// Sets the last focused element.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The last focused element.</param>
        public static void SetLastFocusedElement(DependencyObject obj, IInputElement value)
        {
            obj.SetValue(LastFocusedElementProperty, value);
        }
    }
}
