// SQL Server stand-in: the T-SQL text handling. Splits scripts into GO batches and batches into ';'
// statements, reads "create procedure" and "exec" statements, and rewrites the T-SQL that SQLite lacks
// (top N, isnull, getdate(), convert, len, N'..', identity columns). All matching is done on a
// "masked" copy of the text in which string literals and comments are blanked out, so nothing inside
// them is ever split or rewritten.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub
{
    internal static class TSql
    {
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        const string Name = @"(?:\[[^\]]+\]|[\w#]+)(?:\s*\.\s*(?:\[[^\]]+\]|[\w#]+))*"; // name, [name], dbo.name

        /// <summary>
        /// Only a bare "go" line ends a batch in this stub, unlike sqlcmd and Management Studio,
        /// which also accept GO followed by a repeat count.
        /// </summary>
        static readonly Regex GoLine = new Regex(@"^[ \t]*go[ \t]*\r?$", Options | RegexOptions.Multiline);
        static readonly Regex CreateProcedure = new Regex(@"^\s*(?:create|alter)\s+proc(?:edure)?\s+(" + Name + ")", Options);
        static readonly Regex DropProcedure = new Regex(@"^\s*drop\s+proc(?:edure)?\s+(?:if\s+exists\s+)?(" + Name + @")\s*$", Options);
        static readonly Regex Exec = new Regex(@"^\s*exec(?:ute)?\s+(" + Name + ")", Options);
        static readonly Regex ParameterDeclaration = new Regex(
            @"^@(\w+)\s+(?:as\s+)?(\[?\w+\]?(?:\s*\(\s*(?:\d+|max)\s*(?:,\s*\d+\s*)?\))?)\s*(?:=\s*(.*?))?\s*(?:\b(?:output|out|readonly)\b)?\s*$",
            Options | RegexOptions.Singleline);
        static readonly Regex DeclarationAs = new Regex(@"@\w+\s+$", Options); // "@a as int": not the body's "as"
        static readonly Regex NamedArgument = new Regex(@"^@(\w+)\s*=\s*(.*)$", Options | RegexOptions.Singleline);
        static readonly Regex Number = new Regex(@"^[+-]?(?:\d+\.?\d*|\.\d+)(?:e[+-]?\d+)?$", Options);
        static readonly Regex ParameterName = new Regex(@"(?<![@\w])@(\w+)", Options);

        static readonly Regex Literal = new Regex(@"'[^']*'", Options); // on masked text: a whole '...' literal
        static readonly Regex IsoStart = new Regex(@"^\d{4}-\d{2}-\d{2}", Options);
        static readonly Regex DateStart = new Regex(@"^\d{1,4}[-/.]\d{1,2}[-/.]\d{1,4}(?:\s|$)", Options);
        static readonly Regex NPrefix = new Regex(@"(?<![\w'])N(?=')", Options);
        static readonly Regex IsNull = new Regex(@"\bisnull\s*\(", Options);
        static readonly Regex Len = new Regex(@"\blen\s*\(", Options);
        static readonly Regex GetDate = new Regex(@"\bgetdate\s*\(\s*\)", Options);
        static readonly Regex Top = new Regex(@"^(\s*select\s+(?:distinct\s+)?)top\s*(?:\(\s*(@?\w+)\s*\)|(\d+))\s*", Options);
        static readonly Regex CreateTable = new Regex(@"^\s*create\s+table\b", Options);
        static readonly Regex Identity = new Regex(
            @"\[?\b\w+\]?(?:\s*\(\s*\d+\s*(?:,\s*\d+\s*)?\))?(?:\s+not\s+null)?\s+identity\b(?:\s*\(\s*\d+\s*,\s*\d+\s*\))?" +
            @"(?:\s+(?:primary\s+key(?:\s+(?:clustered|nonclustered))?|not\s+null|null))*", Options);

        public sealed class Procedure
        {
            public string Name, Parameters, Body;
        }

        public sealed class Parameter
        {
            public string Name;   // canonical: lower case, without '@'
            public string Type;
            public object Default;
        }

        public sealed class Argument
        {
            public string Name;   // canonical, or null for a positional argument
            public string Value;  // the literal as written
        }

        public sealed class ExecCall
        {
            public string Name;
            public List<Argument> Arguments = new List<Argument>();
        }

        // ---- splitting ----

        public static IEnumerable<string> SplitBatches(string script)
        {
            return GoLine.Split(script).Where(batch => !IsBlank(batch));
        }

        public static List<string> SplitStatements(string batch)
        {
            return SplitTopLevel(batch, ';', false).Where(s => !IsBlank(s)).Select(s => s.Trim()).ToList();
        }

        public static bool IsBlank(string sql)
        {
            return string.IsNullOrWhiteSpace(Mask(sql, true));
        }

        // Splits on a separator outside literals and comments (and, when topLevelOnly, outside parentheses).
        static List<string> SplitTopLevel(string text, char separator, bool topLevelOnly)
        {
            string masked = Mask(text, true);
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < masked.Length; i++)
            {
                char c = masked[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == separator && (depth == 0 || !topLevelOnly))
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        // A copy of the text with comments (and, when literals is true, the inside of '...' literals) blanked.
        static string Mask(string s, bool literals)
        {
            var m = s.ToCharArray();
            int i = 0;
            while (i < s.Length)
            {
                int end;
                if (s[i] == '\'')
                {
                    end = i + 1;
                    while (end < s.Length && !(s[end] == '\'' && (end + 1 >= s.Length || s[end + 1] != '\'')))
                        end += s[end] == '\'' ? 2 : 1;
                    if (literals) Blank(m, i + 1, Math.Min(end, s.Length));
                    i = end + 1;
                }
                else if (s[i] == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    end = s.IndexOf('\n', i);
                    if (end < 0) end = s.Length;
                    Blank(m, i, end);
                    i = end;
                }
                else if (s[i] == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? s.Length : end + 2;
                    Blank(m, i, end);
                    i = end;
                }
                else i++;
            }
            return new string(m);
        }

        static void Blank(char[] m, int from, int to)
        {
            for (int k = from; k < to; k++)
                if (m[k] != '\n') m[k] = ' ';
        }

        // ---- procedures ----

        public static Procedure ParseCreateProcedure(string batch)
        {
            string masked = Mask(batch, true);
            var m = CreateProcedure.Match(masked);
            if (!m.Success) return null;
            string name = ObjectName(m.Groups[1].Value);
            int headerStart = m.Index + m.Length, depth = 0;
            for (int i = headerStart; i < masked.Length; i++)
            {
                if (masked[i] == '(') depth++;
                else if (masked[i] == ')') depth--;
                else if (depth == 0 && IsWordAt(masked, i, "as") && !DeclarationAs.IsMatch(masked.Substring(headerStart, i - headerStart)))
                {
                    string header = batch.Substring(headerStart, i - headerStart).Trim();
                    ParseParameters(header); // fail at create time on a declaration we cannot read
                    return new Procedure { Name = name, Parameters = header, Body = batch.Substring(i + 2).Trim() };
                }
            }
            throw new FormatException("create procedure " + name + ": 'as' not found.");
        }

        public static string ParseDropProcedure(string statement)
        {
            var m = DropProcedure.Match(Mask(statement, true));
            return m.Success ? ObjectName(m.Groups[1].Value) : null;
        }

        public static List<Parameter> ParseParameters(string header)
        {
            string text = header.Trim();
            if (text.StartsWith("(") && text.EndsWith(")")) text = text.Substring(1, text.Length - 2);
            var result = new List<Parameter>();
            if (IsBlank(text)) return result;
            foreach (string part in SplitTopLevel(text, ',', true))
            {
                string declaration = Mask(part, false).Trim(); // drop comments
                var m = ParameterDeclaration.Match(declaration);
                if (!m.Success) throw new FormatException("Cannot read the parameter declaration '" + declaration + "'.");
                result.Add(new Parameter
                {
                    Name = ParameterKey(m.Groups[1].Value),
                    Type = m.Groups[2].Value,
                    Default = m.Groups[3].Success && m.Groups[3].Length > 0 ? ParseValue(m.Groups[3].Value, null) : DBNull.Value,
                });
            }
            return result;
        }

        public static ExecCall ParseExec(string statement)
        {
            string text = Mask(statement, false).Trim(); // drop comments, keep literals
            var m = Exec.Match(Mask(text, true));
            if (!m.Success) return null;
            var call = new ExecCall { Name = ObjectName(m.Groups[1].Value) };
            string rest = text.Substring(m.Index + m.Length);
            if (IsBlank(rest)) return call;
            foreach (string part in SplitTopLevel(rest, ',', true))
            {
                string argument = part.Trim();
                if (argument.Length == 0) throw new FormatException("exec " + call.Name + ": an argument is missing in '" + rest.Trim() + "'.");
                var named = NamedArgument.Match(argument);
                call.Arguments.Add(named.Success
                    ? new Argument { Name = ParameterKey(named.Groups[1].Value), Value = named.Groups[2].Value.Trim() }
                    : new Argument { Name = null, Value = argument });
            }
            return call;
        }

        // The values of a call's parameters by canonical name: arguments, else declared defaults, else NULL,
        // converted to the declared types. callerValues resolves "@name" arguments inside a procedure body.
        public static Dictionary<string, object> BindArguments(ExecCall call, List<Parameter> declared, IDictionary<string, object> callerValues)
        {
            var values = new Dictionary<string, object>();
            // A declared parameter without a default that the call does not supply becomes NULL
            // here, unlike SQL Server, which raises an error that the expected parameter was not
            // supplied.
            foreach (var p in declared) values[p.Name] = p.Default;
            int position = 0;
            foreach (var argument in call.Arguments)
            {
                Parameter p;
                // A positional argument may follow a named one here, unlike SQL Server, which
                // rejects positional arguments after the first named one.
                if (argument.Name == null)
                {
                    if (position >= declared.Count) throw new ArgumentException("Procedure or function " + call.Name + " has too many arguments specified.");
                    p = declared[position++];
                }
                else
                {
                    p = declared.FirstOrDefault(d => d.Name == argument.Name);
                    if (p == null) throw new ArgumentException("@" + argument.Name + " is not a parameter for procedure " + call.Name + ".");
                }
                values[p.Name] = ParseValue(argument.Value, callerValues);
            }
            foreach (var p in declared) values[p.Name] = ConvertTo(values[p.Name], p.Type);
            return values;
        }

        // A literal: 'text' (N'text'), a number, NULL, True/False, or @name of the calling procedure.
        static object ParseValue(string literal, IDictionary<string, object> callerValues)
        {
            string t = literal.Trim();
            if (t.Length > 1 && (t[0] == 'N' || t[0] == 'n') && t[1] == '\'') t = t.Substring(1);
            if (t.Length >= 2 && t[0] == '\'' && t[t.Length - 1] == '\'')
            {
                string inner = t.Substring(1, t.Length - 2);
                if (!inner.Replace("''", "").Contains("'")) return IsoDate(inner) ?? inner.Replace("''", "'");
            }
            else if (t.Equals("null", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            else if (t.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
            else if (t.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L;
            else if (Number.IsMatch(t))
            {
                long l;
                if (long.TryParse(t, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
                return double.Parse(t, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else if (t.StartsWith("@"))
            {
                object value;
                if (callerValues != null && callerValues.TryGetValue(ParameterKey(t), out value)) return value;
                throw new ArgumentException("Must declare the scalar variable \"" + t + "\".");
            }
            throw new FormatException("Cannot read the argument value " + literal.Trim() + ".");
        }

        // bigint/int/smallint/tinyint/bit -> long; float/real/decimal/numeric/money -> double;
        // char/varchar/nvarchar/text and date/datetime -> string; any other type keeps the value.
        static object ConvertTo(object value, string type)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            string baseType = Regex.Replace(type.ToLowerInvariant(), @"[\[\]\s]|\(.*$", "");
            switch (baseType)
            {
                case "bigint": case "int": case "smallint": case "tinyint": case "bit":
                    // A bit parameter keeps any integer here, so 5 stays 5, unlike SQL Server,
                    // which turns every nonzero value into 1. No type's range is checked either,
                    // where SQL Server raises an arithmetic overflow.
                    if (value is long) return value;
                    if (value is double) return (long)Math.Truncate((double)value);
                    string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
                    long l; double d;
                    if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
                    // A string such as '1.5' becomes 1 here by truncation, unlike SQL Server,
                    // which fails to convert a varchar holding a decimal point to int.
                    if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (long)Math.Truncate(d);
                    if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                    if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L;
                    throw new FormatException("Error converting data type varchar to " + type + ".");
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney":
                    if (value is string)
                    {
                        double parsed;
                        if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) return parsed;
                        throw new FormatException("Error converting data type varchar to " + type + ".");
                    }
                    // Decimal, numeric and money values become doubles here, unlike SQL Server,
                    // where these types are exact.
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext":
                case "date": case "datetime": case "smalldatetime": case "datetime2": case "time":
                    if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
                    // The declared length is ignored, so a string longer than N in varchar(N) is
                    // kept whole, unlike SQL Server, which silently truncates the value assigned
                    // to the parameter.
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        public static string ParameterKey(string name)
        {
            return name.Trim().TrimStart('@', ':', '$').ToLowerInvariant();
        }

        // The canonical names of the @parameters a (translated) statement mentions.
        public static IEnumerable<string> ParameterNames(string sql)
        {
            return ParameterName.Matches(Mask(sql, true)).Cast<Match>().Select(m => ParameterKey(m.Groups[1].Value)).Distinct();
        }

        static string ObjectName(string name)
        {
            return name.Split('.').Last().Trim().Trim('[', ']');
        }

        static bool IsWordAt(string s, int i, string word)
        {
            return string.Compare(s, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                && (i == 0 || !IsWordChar(s[i - 1]))
                && (i + word.Length >= s.Length || !IsWordChar(s[i + word.Length]));
        }

        static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#';
        }

        // ---- rewriting one statement ----

        public static string Translate(string statement)
        {
            string s = statement;
            s = Replace(s, NPrefix, m => "");
            s = Replace(s, IsNull, m => "ifnull(");
            // SQLite's length counts trailing spaces, unlike SQL Server's LEN, which ignores them.
            s = Replace(s, Len, m => "length(");
            s = Replace(s, GetDate, m => "datetime('now','localtime')");
            s = RewriteCalls(s, "convert", ConvertCall);
            s = TopToLimit(s);
            s = Replace(s, Literal, m => { string iso = IsoDate(s.Substring(m.Index + 1, m.Length - 2)); return iso == null ? s.Substring(m.Index, m.Length) : "'" + iso + "'"; });
            if (CreateTable.IsMatch(Mask(s, true)))
                s = Replace(s, Identity, m => "integer primary key autoincrement");
            s = Replace(s, ParameterName, m => "@" + ParameterKey(m.Groups[1].Value));
            return s;
        }

        // A literal that is wholly a date, or a date and time, in the current or the invariant culture's own form
        // (as .NET writes dates into SQL text) in the ISO form that dates are stored in, so that they compare and
        // sort as dates: "yyyy-MM-dd", with " HH:mm:ss" when the time is not midnight. Null for anything else.
        static string IsoDate(string text)
        {
            if (IsoStart.IsMatch(text) || !DateStart.IsMatch(text)) return null;
            DateTime d;
            foreach (var culture in new[] { CultureInfo.CurrentCulture, CultureInfo.InvariantCulture })
            {
                var patterns = "dgG".SelectMany(c => culture.DateTimeFormat.GetAllDateTimePatterns(c)).ToArray();
                if (DateTime.TryParseExact(text, patterns, culture, DateTimeStyles.None, out d))
                    return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return null;
        }

        // Regex replace that only sees text outside literals and comments.
        static string Replace(string s, Regex pattern, Func<Match, string> replacement)
        {
            var result = new StringBuilder();
            int last = 0;
            foreach (Match m in pattern.Matches(Mask(s, true)))
            {
                result.Append(s, last, m.Index - last).Append(replacement(m));
                last = m.Index + m.Length;
            }
            return result.Append(s, last, s.Length - last).ToString();
        }

        // Rewrites name(arg, ...) calls, innermost first; rewrite returns null to leave a call as it is.
        static string RewriteCalls(string s, string function, Func<List<string>, string> rewrite)
        {
            var call = new Regex(@"\b" + function + @"\s*\(", Options);
            var matches = call.Matches(Mask(s, true)).Cast<Match>().ToList();
            for (int k = matches.Count - 1; k >= 0; k--) // later calls first: nothing before them moves
            {
                int start = matches[k].Index, open = start + matches[k].Length - 1;
                string masked = Mask(s, true);
                var args = new List<string>();
                int depth = 0, argStart = open + 1, close = -1;
                for (int i = open + 1; i < masked.Length && close < 0; i++)
                {
                    char c = masked[i];
                    if (c == '(') depth++;
                    else if (c == ')' && depth > 0) depth--;
                    else if ((c == ')' || c == ',') && depth == 0)
                    {
                        args.Add(s.Substring(argStart, i - argStart).Trim());
                        argStart = i + 1;
                        if (c == ')') close = i;
                    }
                }
                if (close < 0) continue;
                string replacement = rewrite(args);
                if (replacement != null) s = s.Substring(0, start) + replacement + s.Substring(close + 1);
            }
            return s;
        }

        // convert(varchar(N), expr [, style]) -> substr(expr, 1, N); convert(float|int|..., expr) -> cast.
        static string ConvertCall(List<string> args)
        {
            if (args.Count < 2) return null;
            string type = Regex.Replace(args[0], @"[\[\]\s]", "").ToLowerInvariant();
            // Any third style argument is ignored here, unlike SQL Server, where the style picks
            // the date or number format of the result.
            string expr = args[1];
            var text = Regex.Match(type, @"^n?(?:var)?char(?:\((\d+|max)\))?$");
            if (text.Success)
                return text.Groups[1].Success && text.Groups[1].Value != "max"
                    ? "substr(" + expr + ", 1, " + text.Groups[1].Value + ")"
                    : "cast(" + expr + " as text)";
            switch (Regex.Replace(type, @"\(.*$", ""))
            {
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney":
                    return "cast(" + expr + " as real)";
                case "bigint": case "int": case "smallint": case "tinyint": case "bit":
                    return "cast(" + expr + " as integer)";
                case "date": case "datetime": case "smalldatetime": case "datetime2":
                    // A conversion to a date type leaves the expression as it is here, unlike SQL
                    // Server, which parses it into a date value.
                    return "(" + expr + ")";
                default:
                    return null;
            }
        }

        // select [distinct] top N ... -> select [distinct] ... limit N
        static string TopToLimit(string s)
        {
            // Only a top at the start of a select is rewritten here; top with percent or with
            // ties, and top in update, insert or delete, are not recognised, unlike SQL Server,
            // which supports them.
            var m = Top.Match(Mask(s, true));
            if (!m.Success) return s;
            string count = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            return s.Substring(0, m.Groups[1].Length) + s.Substring(m.Index + m.Length).TrimEnd() + "\nlimit " + count;
        }
    }
}
