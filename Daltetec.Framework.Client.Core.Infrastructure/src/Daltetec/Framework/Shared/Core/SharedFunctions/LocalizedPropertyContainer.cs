using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Merkt sich je Eigenschaft eines ViewModels die Ressourcenschlüssel (Schlüssel, Ressourcendatei, Formatargumente)
    /// und setzt die Eigenschaft auf den lokalisierten Wert.
    /// </summary>
    public class LocalizedPropertyContainer
    {
        private readonly ILocalizedResourceProvider _LocalizedResourceProvider;
        private readonly Dictionary<string, Tuple<string, string, object[]>> _ResourceKeys = new Dictionary<string, Tuple<string, string, object[]>>();
        private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        public LocalizedPropertyContainer(ILocalizedResourceProvider localizedResourceProvider)
        {
            _LocalizedResourceProvider = localizedResourceProvider;
        }

        /// <summary>
        /// Liefert die zuletzt gesetzten Schlüssel der Eigenschaft (Schlüssel, Ressourcendatei, Argumente) oder null.
        /// </summary>
        public Tuple<string, string, object[]> GetResourceKeys<T>(Expression<Func<T>> property)
        {
            Tuple<string, string, object[]> keys;
            lock (_ResourceKeys)
            {
                _ResourceKeys.TryGetValue(property.ExtractPropertyName(), out keys);
            }

            return keys;
        }

        /// <summary>
        /// Setzt die Eigenschaft auf die Ressource key aus baseKey; Zeichenketten werden mit args formatiert.
        /// </summary>
        public void SetResourceKeys<T>(Expression<Func<T>> property, string key, string baseKey, params object[] args)
        {
            MemberExpression member = (MemberExpression)property.Body;
            lock (_ResourceKeys)
            {
                _ResourceKeys[member.Member.Name] = Tuple.Create(key, baseKey, args);
            }

            object value;
            if (typeof(T) == typeof(string))
            {
                string text = _LocalizedResourceProvider.GetString(key, baseKey);
                value = text != null && args != null && args.Length > 0 ? text.FormatWith(args) : text;
            }
            else
            {
                value = _LocalizedResourceProvider.GetValue(key, baseKey);
            }

            object target = member.Expression == null ? null : Expression.Lambda<Func<object>>(Expression.Convert(member.Expression, typeof(object))).Compile().Invoke();
            ((PropertyInfo)member.Member).SetValue(target, value, null);
        }

        /// <summary>
        /// Der gespeicherte Wert einer Eigenschaft, die ihren Wert im Container hält (default, solange keiner gesetzt ist).
        /// </summary>
        public T GetValue<T>(Expression<Func<T>> property)
        {
            object value;
            lock (_Values)
            {
                _Values.TryGetValue(property.ExtractPropertyName(), out value);
            }

            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Speichert den Wert einer Eigenschaft, die ihren Wert im Container hält.
        /// </summary>
        public void SetValue<T>(Expression<Func<T>> property, T value)
        {
            lock (_Values)
            {
                _Values[property.ExtractPropertyName()] = value;
            }
        }

        /// <summary>
        /// Setzt die Eigenschaft auf einen festen (nicht lokalisierten) Wert; gemerkte Ressourcenschlüssel entfallen.
        /// </summary>
        public void SetCustomValue<T>(Expression<Func<T>> property, T value)
        {
            RemoveKeys(property);
            SetProperty(property, value);
        }

        /// <summary>
        /// Vergisst die Ressourcenschlüssel der Eigenschaft und setzt sie auf default zurück.
        /// </summary>
        public void RemoveResourceKeys<T>(Expression<Func<T>> property)
        {
            RemoveKeys(property);
            SetProperty(property, default(T));
        }

        private void RemoveKeys<T>(Expression<Func<T>> property)
        {
            lock (_ResourceKeys)
            {
                _ResourceKeys.Remove(property.ExtractPropertyName());
            }
        }

        private static void SetProperty<T>(Expression<Func<T>> property, T value)
        {
            MemberExpression member = (MemberExpression)property.Body;
            object target = member.Expression == null ? null : Expression.Lambda<Func<object>>(Expression.Convert(member.Expression, typeof(object))).Compile().Invoke();
            ((PropertyInfo)member.Member).SetValue(target, value, null);
        }
    }
}
