/*
 * Extension methods of the shared core: raising events that may have no subscribers, reading the
 * property name from a lambda, formatting, null-safe access and running an action on every item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;

namespace System
{
    public static class DaltetecFrameworkSharedCoreExtensionMethods
    {
        public static void SafeInvoke(this EventHandler eventHandler, object sender, EventArgs eventArgs)
        {
            if (eventHandler != null)
            {
                eventHandler(sender, eventArgs);
            }
        }

        public static void SafeInvoke<TEventArgs>(this EventHandler<TEventArgs> eventHandler, object sender, TEventArgs eventArgs) where TEventArgs : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(sender, eventArgs);
            }
        }

        public static void SafeInvoke(this PropertyChangedEventHandler eventHandler, object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventHandler != null)
            {
                eventHandler(sender, eventArgs);
            }
        }

        /// <summary>
        /// Liefert den Namen der Eigenschaft aus einem Ausdruck wie () => Title oder x => x.Title.
        /// </summary>
        public static string ExtractPropertyName(this LambdaExpression propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            Expression body = propertyExpression.Body;
            if (body.NodeType == ExpressionType.Convert)
            {
                body = ((UnaryExpression)body).Operand;
            }

            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("Der Ausdruck muss eine Eigenschaft bezeichnen.", "propertyExpression");
            }

            return member.Member.Name;
        }

        public static string FormatWith(this string format, params object[] args)
        {
            return format.FormatWith(CultureInfo.CurrentCulture, args);
        }

        public static string FormatWith(this string format, IFormatProvider provider, params object[] args)
        {
            return string.Format(provider, format, args);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Liefert func(value), oder defaultValue, wenn value null ist.
        /// </summary>
        public static TResult WhenNotNull<T, TResult>(this T value, Func<T, TResult> func, TResult defaultValue) where T : class
        {
            return value != null ? func(value) : defaultValue;
        }

        /// <summary>
        /// Führt action für jedes Element aus; eine null-Aufzählung wird übergangen.
        /// </summary>
        public static void AllExecute<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
            {
                return;
            }

            foreach (T item in items)
            {
                action(item);
            }
        }
    }
}
