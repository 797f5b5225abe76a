using System.Collections.Generic;
using System.Linq;

namespace System
{
    public static class DaltetecPelriroClientModulesNavigationExtensionMethods
    {
        /// <summary>
        /// Schlüssel aus dem alten Ganzzahl-Schema als Guid: die Zahl steht in den ersten vier Bytes, z.B. 10 wird
        /// 0000000a-0000-0000-0000-000000000000.
        /// </summary>
        public static Guid ToGuid(this int value)
        {
            return new Guid(value, 0, 0, new byte[8]);
        }

        /// <summary>Gegenstück zu ToGuid: die Zahl aus den ersten vier Bytes.</summary>
        public static int ToInteger(this Guid value)
        {
            return BitConverter.ToInt32(value.ToByteArray(), 0);
        }

        /// <summary>Das Ergebnis der Funktion für den Wert, default für null.</summary>
        public static TResult WhenNotNull<T, TResult>(this T value, Func<T, TResult> func) where T : class
        {
            return value == null ? default(TResult) : func(value);
        }

        /// <summary>Die Elemente und (rekursiv) ihre Kinder, jedes Element vor seinen Kindern; null heißt keine Kinder.</summary>
        public static IEnumerable<T> Traverse<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> children)
        {
            foreach (T item in items)
            {
                yield return item;
                IEnumerable<T> itemChildren = children(item);
                if (itemChildren != null)
                {
                    foreach (T child in itemChildren.Traverse(children))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
