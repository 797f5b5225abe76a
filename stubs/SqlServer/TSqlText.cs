// Stand-in for SQL Server's T-SQL parser: turns the product's T-SQL text into SQLite text and
// reads "EXEC name @p = value, ..." calls. Only the parts outside string literals are rewritten.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Pelriro.SqlServerStandIn
{
    internal static class TSqlText
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        private static readonly Regex Schema = new Regex(@"(\[dbo\]|(?<![\w.])dbo)\s*\.\s*", Options);
        private static readonly Regex NumberRunIntoKeyword = new Regex(@"(?<![\w.])(\d+(?:\.\d+)?)(and|or)\b", Options);
        private static readonly Regex QualifiedSetColumn = new Regex(@"(\bSET\s+|,\s*)(?:\[?\w+\]?\.)+(\[?\w+\]?\s*=)", Options);
        /// <summary>
        /// Only a TOP directly after the first SELECT of the text becomes a LIMIT at its end; SQL
        /// Server also takes TOP in subqueries, and this leaves those untouched.
        /// </summary>
        private static readonly Regex Top = new Regex(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s*", Options);
        private static readonly Regex ConvertType = new Regex(@"\bCONVERT\s*\(\s*(\w+(?:\s*\(\s*\w+\s*(?:,\s*\d+\s*)?\))?)\s*,", Options);
        private static readonly Regex FunctionCall = new Regex(@"(?<![\w.@])([A-Za-z_]\w*)\s*\(", Options);
        private static readonly Regex CountBig = new Regex(@"\bCOUNT_BIG\s*\(", Options);
        private static readonly Regex UnicodePrefix = new Regex(@"(?<![\w])N$", Options);
        private static readonly Regex Exec = new Regex(@"^\s*EXEC(?:UTE)?\s+(?:@\w+\s*=\s*)?((?:\[?\w+\]?\.)*\[?\w+\]?)\s*(.*?);?\s*$", Options | RegexOptions.Singleline);

        /// <summary>Removes a leading dbo. from a procedure or function name.</summary>
        internal static string StripSchema(string name)
        {
            return Schema.Replace(name, string.Empty).Trim('[', ']');
        }

        /// <summary>Rewrites T-SQL text for SQLite.</summary>
        internal static string ToSqlite(string sql)
        {
            List<string> parts = SplitLiterals(sql);
            int limit = -1;
            Match top = Top.Match(parts[0]);
            if (top.Success)
            {
                limit = int.Parse(top.Groups[2].Value, CultureInfo.InvariantCulture);
                parts[0] = top.Groups[1].Value + parts[0].Substring(top.Length);
            }
            bool isUpdate = Regex.IsMatch(parts[0], @"^\s*UPDATE\b", Options);
            for (int i = 0; i < parts.Count; i += 2)
            {
                string part = Schema.Replace(parts[i], string.Empty);
                part = NumberRunIntoKeyword.Replace(part, "$1 $2");
                if (isUpdate) part = QualifiedSetColumn.Replace(part, "$1$2");
                part = CountBig.Replace(part, "COUNT(");
                part = ConvertType.Replace(part, m => "CONVERT('" + m.Groups[1].Value + "',");
                part = FunctionCall.Replace(part, m =>
                    TSqlFunctionDispatcher.IsKnown(m.Groups[1].Value) ? TSqlFunctionDispatcher.Name + "('" + m.Groups[1].Value + "'," : m.Value);
                if (i + 1 < parts.Count) part = UnicodePrefix.Replace(part, string.Empty);
                parts[i] = part;
            }
            string text = string.Concat(parts);
            // A function called without arguments leaves "('NAME',)" behind.
            text = Regex.Replace(text, TSqlFunctionDispatcher.Name + @"\('(\w+)',\s*\)", TSqlFunctionDispatcher.Name + "('$1')");
            if (limit >= 0) text = text.TrimEnd().TrimEnd(';') + " LIMIT " + limit.ToString(CultureInfo.InvariantCulture);
            return text;
        }

        /// <summary>Reads "EXEC name @a = 1, @b = 'x', @c = @param OUTPUT".</summary>
        internal static bool TryParseExec(string sql, DbParameterCollection commandParameters, out string name, out List<DbParameter> arguments)
        {
            name = null;
            arguments = null;
            Match exec = Exec.Match(sql ?? string.Empty);
            if (!exec.Success) return false;
            name = StripSchema(exec.Groups[1].Value);
            arguments = new List<DbParameter>();
            List<string> parts = SplitLiterals(exec.Groups[2].Value);
            var argumentTexts = new List<string>();
            var current = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
            {
                if (i % 2 == 1)
                {
                    current.Append(parts[i]);
                    continue;
                }
                foreach (char c in parts[i])
                {
                    if (c == ',')
                    {
                        argumentTexts.Add(current.ToString());
                        current.Clear();
                    }
                    else current.Append(c);
                }
            }
            if (current.ToString().Trim().Length > 0) argumentTexts.Add(current.ToString());

            for (int position = 0; position < argumentTexts.Count; position++)
            {
                string text = argumentTexts[position].Trim();
                // An argument without a name gets @1, @2 and so on by its position, so a procedure
                // can read it only under that name; SQL Server binds it to the declared parameter
                // in that position.
                string parameterName = "@" + (position + 1).ToString(CultureInfo.InvariantCulture);
                Match named = Regex.Match(text, @"^(@\w+)\s*=\s*(.*)$", Options | RegexOptions.Singleline);
                if (named.Success)
                {
                    parameterName = named.Groups[1].Value;
                    text = named.Groups[2].Value.Trim();
                }
                bool output = Regex.IsMatch(text, @"\s+OUT(PUT)?$", Options);
                if (output) text = Regex.Replace(text, @"\s+OUT(PUT)?$", string.Empty, Options);
                if (text.StartsWith("@"))
                {
                    DbParameter source = Find(commandParameters, text);
                    if (source == null) throw new InvalidOperationException("EXEC " + name + ": the parameter " + text + " is not given.");
                    if (output && source.Direction == ParameterDirection.Input) source.Direction = ParameterDirection.InputOutput;
                    arguments.Add(new BoundParameter(parameterName, source));
                }
                else
                {
                    arguments.Add(new SqliteParameter(parameterName, Literal(text)));
                }
            }
            return true;
        }

        internal static DbParameter Find(IEnumerable<DbParameter> parameters, string name)
        {
            string wanted = name.TrimStart('@', ':', '$');
            return parameters.FirstOrDefault(p => string.Equals(p.ParameterName.TrimStart('@', ':', '$'), wanted, StringComparison.OrdinalIgnoreCase));
        }

        internal static DbParameter Find(DbParameterCollection parameters, string name)
        {
            return Find(parameters.Cast<DbParameter>(), name);
        }

        private static object Literal(string text)
        {
            if (text.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            if (text.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) text = text.Substring(1);
            if (text.StartsWith("'") && text.EndsWith("'") && text.Length >= 2) return text.Substring(1, text.Length - 2).Replace("''", "'");
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long whole)) return whole;
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal number)) return number;
            // An argument that is not NULL, a quoted string or a number, such as DEFAULT or a
            // hexadecimal literal, fails here, though SQL Server accepts both.
            throw new NotSupportedException("EXEC argument not understood by the SQL Server stand-in: " + text);
        }

        /// <summary>Splits text into outside / literal / outside / ... parts (literals keep their quotes).</summary>
        private static List<string> SplitLiterals(string sql)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            bool inLiteral = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (!inLiteral && c == '\'')
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    current.Append(c);
                    inLiteral = true;
                }
                else if (inLiteral && c == '\'')
                {
                    current.Append(c);
                    if (i + 1 < sql.Length && sql[i + 1] == '\'')
                    {
                        current.Append('\'');
                        i++;
                        continue;
                    }
                    parts.Add(current.ToString());
                    current.Clear();
                    inLiteral = false;
                }
                else current.Append(c);
            }
            parts.Add(current.ToString());
            if (parts.Count % 2 == 0) parts.Add(string.Empty);
            return parts;
        }

        /// <summary>An EXEC argument that names a parameter of the command: output values go back to it.</summary>
        private sealed class BoundParameter : DbParameter
        {
            private readonly DbParameter _Source;

            internal BoundParameter(string name, DbParameter source)
            {
                ParameterName = name;
                _Source = source;
            }

            public override object Value { get => _Source.Value; set => _Source.Value = value; }
            public override ParameterDirection Direction { get => _Source.Direction; set => _Source.Direction = value; }
            public override DbType DbType { get => _Source.DbType; set => _Source.DbType = value; }
            public override bool IsNullable { get; set; }
            public override string ParameterName { get; set; }
            public override string SourceColumn { get; set; }
            public override bool SourceColumnNullMapping { get; set; }
            public override int Size { get; set; }
            public override void ResetDbType() => _Source.ResetDbType();
        }
    }
}
