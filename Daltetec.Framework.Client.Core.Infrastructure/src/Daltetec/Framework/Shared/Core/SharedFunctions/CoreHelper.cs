using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    public static class CoreHelper
    {
        /// <summary>
        /// Erzeugt einen Lesezugriff auf das (auch private) Instanzfeld fieldName des Typs TObject.
        /// </summary>
        /// <summary>
        /// Eine erledigte Aufgabe, für Abläufe, die nichts (mehr) zu tun haben.
        /// </summary>
        public static System.Threading.Tasks.Task Nop()
        {
            return System.Threading.Tasks.Task.FromResult(0);
        }

        public static Func<TObject, TField> GetFieldAccessor<TObject, TField>(string fieldName)
        {
            FieldInfo field = typeof(TObject).GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null)
            {
                throw new MissingFieldException(typeof(TObject).FullName, fieldName);
            }

            ParameterExpression instance = Expression.Parameter(typeof(TObject), "instance");
            return Expression.Lambda<Func<TObject, TField>>(Expression.Field(instance, field), instance).Compile();
        }
    }
}
