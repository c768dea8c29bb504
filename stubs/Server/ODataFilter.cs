// Stand-in for the cloud service's OData query handling: evaluates the $filter and $orderby
// expressions the mobile client writes (eq ne gt ge lt le, and or not, tolower/toupper/trim,
// string/number/bool/null/datetimeoffset literals, member paths) against stored JSON rows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class ODataFilter
    {
        /// <summary>Parses a $filter into a predicate over rows.</summary>
        public static Func<JObject, bool> Parse(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter)) return row => true;
            var parser = new Parser(filter);
            var expr = parser.ParseOr();
            parser.Expect(null);
            return row => expr(row) is bool b && b;
        }

        /// <summary>Reads a member path (a/b) from a row; names match case-insensitively.</summary>
        public static object Member(JObject row, string path)
        {
            JToken token = row;
            foreach (var part in path.Split('/'))
                token = (token as JObject)?.GetValue(part, StringComparison.OrdinalIgnoreCase);
            return token is JValue v ? v.Value : token;
        }

        public static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is DateTimeOffset || b is DateTimeOffset) return AsDate(a).CompareTo(AsDate(b));
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            if (a is bool x && b is bool y) return x.CompareTo(y);
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        private static bool IsNumber(object o) => o is long || o is int || o is double || o is decimal || o is float;

        private static DateTimeOffset AsDate(object o) => o is DateTimeOffset d ? d
            : o is DateTime dt ? new DateTimeOffset(dt) : DateTimeOffset.Parse(Convert.ToString(o, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

        private sealed class Parser
        {
            private readonly List<string> _tokens = new List<string>();
            private int _pos;

            public Parser(string text)
            {
                int i = 0;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (char.IsWhiteSpace(c)) { i++; continue; }
                    if (c == '(' || c == ')' || c == ',') { _tokens.Add(c.ToString()); i++; continue; }
                    int start = i;
                    if (c == '\'') i = EndOfString(text, i);
                    else
                    {
                        while (i < text.Length && !char.IsWhiteSpace(text[i]) && "(),".IndexOf(text[i]) < 0)
                            i = text[i] == '\'' ? EndOfString(text, i) : i + 1;
                    }
                    _tokens.Add(text.Substring(start, i - start));
                }
            }

            private static int EndOfString(string text, int i)
            {
                for (i++; i < text.Length; i++)
                    if (text[i] == '\'') { if (i + 1 < text.Length && text[i + 1] == '\'') i++; else return i + 1; }
                throw new FormatException("Unterminated string in $filter.");
            }

            private string Peek => _pos < _tokens.Count ? _tokens[_pos] : null;

            public void Expect(string token)
            {
                if (Peek != token) throw new FormatException($"Expected '{token ?? "end"}' in $filter but found '{Peek}'.");
                _pos++;
            }

            public Func<JObject, object> ParseOr()
            {
                var left = ParseAnd();
                while (Peek == "or") { _pos++; var l = left; var r = ParseAnd(); left = row => Truth(l(row)) || Truth(r(row)); }
                return left;
            }

            private Func<JObject, object> ParseAnd()
            {
                var left = ParseComparison();
                while (Peek == "and") { _pos++; var l = left; var r = ParseComparison(); left = row => Truth(l(row)) && Truth(r(row)); }
                return left;
            }

            private static bool Truth(object o) => o is bool b && b;

            private Func<JObject, object> ParseComparison()
            {
                var left = ParseUnary();
                string op = Peek;
                Func<int, bool> test;
                switch (op)
                {
                    case "eq": test = c => c == 0; break;
                    case "ne": test = c => c != 0; break;
                    case "gt": test = c => c > 0; break;
                    case "ge": test = c => c >= 0; break;
                    case "lt": test = c => c < 0; break;
                    case "le": test = c => c <= 0; break;
                    default: return left;
                }
                _pos++;
                var right = ParseUnary();
                bool equality = op == "eq" || op == "ne";
                return row =>
                {
                    object a = left(row), b = right(row);
                    // Ordering comparisons with null are false, as in OData.
                    if (!equality && (a == null || b == null)) return false;
                    return test(Compare(a, b));
                };
            }

            private Func<JObject, object> ParseUnary()
            {
                if (Peek == "not") { _pos++; var inner = ParseUnary(); return row => !Truth(inner(row)); }
                return ParsePrimary();
            }

            private Func<JObject, object> ParsePrimary()
            {
                string t = Peek ?? throw new FormatException("Unexpected end of $filter.");
                _pos++;
                if (t == "(") { var inner = ParseOr(); Expect(")"); return inner; }
                if (t.StartsWith("'")) { var s = t.Substring(1, t.Length - 2).Replace("''", "'"); return row => s; }
                if (t.StartsWith("datetimeoffset'") || t.StartsWith("datetime'"))
                {
                    var d = DateTimeOffset.Parse(t.Substring(t.IndexOf('\'') + 1).TrimEnd('\''), CultureInfo.InvariantCulture);
                    return row => d;
                }
                if (t == "null") return row => null;
                if (t == "true" || t == "false") { bool b = t == "true"; return row => b; }
                if (char.IsDigit(t[0]) || t[0] == '-')
                {
                    object n = long.TryParse(t, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l
                        : (object)double.Parse(t.TrimEnd('m', 'd', 'f', 'M', 'D', 'F'), CultureInfo.InvariantCulture);
                    return row => n;
                }
                if (Peek == "(")
                {
                    _pos++;
                    var arg = ParseOr();
                    Expect(")");
                    switch (t)
                    {
                        case "tolower": return row => (arg(row) as string)?.ToLowerInvariant();
                        case "toupper": return row => (arg(row) as string)?.ToUpperInvariant();
                        case "trim": return row => (arg(row) as string)?.Trim();
                        default: throw new FormatException($"Unknown function '{t}' in $filter.");
                    }
                }
                return row => Member(row, t);
            }
        }
    }
}
