// Stand-in for SQL Server's built-in T-SQL functions (GetDate, ISNULL, MONTH, YEAR, CONVERT) and for
// the scalar functions of the product's database (dbo.REf_...), written in C#.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Pelriro.SqlServerStandIn
{
    /// <summary>
    /// The scalar functions of the database. Each is a method
    ///     public static TResult Name(T1 a, T2 b, ...)             or
    ///     public static TResult Name(DbConnection db, T1 a, ...)   (db: the calling connection, for queries)
    /// found by name, case-insensitive, wherever "[dbo.]Name(" stands in the SQL text. The SQL values are
    /// converted to the parameter types (NULL gives null or default). Functions of other parts go into
    /// their own files of this partial class.
    /// </summary>
    public static partial class ScalarFunctions
    {
    }

    /// <summary>T-SQL built-ins that SQLite lacks, called the same way as ScalarFunctions.</summary>
    internal static class TSqlBuiltIns
    {
        public static DateTime GetDate() => DateTime.Now;

        public static object IsNull(object value, object replacement) => value ?? replacement;

        public static int? Month(DateTime? value) => value?.Month;

        public static int? Year(DateTime? value) => value?.Year;

        public static object Convert(string type, object value, int? style)
        {
            if (value == null) return null;
            string t = type.ToLowerInvariant();
            if (t.Contains("char"))
            {
                if (value is DateTime || (style.HasValue && value is string s && TryDate(s, out _)))
                {
                    DateTime date = value as DateTime? ?? TSqlFunctionDispatcher.ConvertTo<DateTime>(value);
                    switch (style)
                    {
                        case 104: return date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                        case 103: return date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                        case 112: return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                        default: return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                }
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (t.Contains("date"))
            {
                if (value is string text && style == 104)
                    return DateTime.ParseExact(text.Trim(), "d.M.yyyy", CultureInfo.InvariantCulture);
                return TSqlFunctionDispatcher.ConvertTo<DateTime>(value);
            }
            if (t.Contains("int") || t == "bit") return TSqlFunctionDispatcher.ConvertTo<long>(value);
            return TSqlFunctionDispatcher.ConvertTo<double>(value);
        }

        public static object Convert(string type, object value) => Convert(type, value, null);

        private static bool TryDate(string s, out DateTime date) =>
            DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }

    /// <summary>One SQLite function that calls the C# function named by its first argument.</summary>
    [SqliteFunction(Name = Name, Arguments = -1, FuncType = FunctionType.Scalar)]
    internal sealed class TSqlFunctionDispatcher : SqliteFunction
    {
        internal const string Name = "PELRIRO_FN";

        [ThreadStatic] internal static DbConnection CurrentConnection;

        private static readonly Dictionary<string, MethodInfo[]> Functions =
            typeof(TSqlBuiltIns).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(typeof(ScalarFunctions).GetMethods(BindingFlags.Public | BindingFlags.Static))
                .GroupBy(m => m.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.ToArray(), StringComparer.OrdinalIgnoreCase);

        internal static bool IsKnown(string name) => Functions.ContainsKey(name);

        public override object Invoke(object[] args)
        {
            string name = System.Convert.ToString(args[0], CultureInfo.InvariantCulture);
            object[] values = args.Skip(1).Select(v => v is DBNull ? null : v).ToArray();
            foreach (MethodInfo method in Functions[name])
            {
                ParameterInfo[] parameters = method.GetParameters();
                bool wantsConnection = parameters.Length > 0 && parameters[0].ParameterType == typeof(DbConnection);
                int offset = wantsConnection ? 1 : 0;
                if (parameters.Length - offset != values.Length) continue;
                var call = new object[parameters.Length];
                if (wantsConnection) call[0] = CurrentConnection;
                for (int i = 0; i < values.Length; i++)
                {
                    call[i + offset] = ConvertTo(values[i], parameters[i + offset].ParameterType);
                }
                object result;
                try
                {
                    result = method.Invoke(null, call);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    throw e.InnerException;
                }
                return result ?? DBNull.Value;
            }
            throw new NotSupportedException("The SQL Server stand-in has no function " + name + " with " + values.Length + " arguments.");
        }

        internal static T ConvertTo<T>(object value) => (T)ConvertTo(value, typeof(T));

        internal static object ConvertTo(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target == typeof(object) || target.IsInstanceOfType(value)) return value;
            if (target == typeof(DateTime) && value is string text)
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
            if (target == typeof(bool) && value is string flag) return flag == "1" || bool.Parse(flag);
            if (target.IsEnum) return Enum.ToObject(target, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
