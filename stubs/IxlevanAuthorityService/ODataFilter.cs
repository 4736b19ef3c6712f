// Part of the Ixlevan Authority stand-in (see IxlevanAuthorityServer.cs): the OData $filter, $orderby, $top and $skip of
// the API's list queries, applied to the rows the stand-in holds. It reads what the connectors write: comparisons
// (eq ne gt ge lt le) of a property with a literal ('text', numbers with an optional M or d suffix, true, false, null,
// datetime'...'), contains/startswith/endswith(property, 'text'), substringof('text', property), tolower/toupper, not,
// and/or (and binds tighter) and parentheses. Property names match case-insensitively.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.IxlevanAuthorityService;

public static class ODataFilter
{
    public static IEnumerable<JsonObject> Apply(IEnumerable<JsonObject> rows, string? filter, string? orderby, string? top, string? skip)
    {
        if (!string.IsNullOrWhiteSpace(filter))
        {
            var predicate = new Parser(filter).Parse();
            rows = rows.Where(row => predicate(row) is true);
        }

        if (!string.IsNullOrWhiteSpace(orderby))
        {
            IOrderedEnumerable<JsonObject>? ordered = null;
            foreach (var part in orderby.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var words = part.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var descending = words.Length > 1 && words[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
                Func<JsonObject, object?> key = row => Value(row, words[0]);
                ordered = ordered == null
                    ? (descending ? rows.OrderByDescending(key, Comparer.Instance) : rows.OrderBy(key, Comparer.Instance))
                    : (descending ? ordered.ThenByDescending(key, Comparer.Instance) : ordered.ThenBy(key, Comparer.Instance));
            }
            rows = ordered ?? rows;
        }

        // A $skip or $top that is not a whole number is silently ignored here, where an OData
        // service refuses it as a bad request.
        if (int.TryParse(skip, out var skip_count)) rows = rows.Skip(skip_count);
        if (int.TryParse(top, out var top_count)) rows = rows.Take(top_count);
        return rows;
    }

    private static object? Value(JsonObject row, string property)
    {
        var node = row.FirstOrDefault(p => p.Key.Equals(property, StringComparison.OrdinalIgnoreCase)).Value;
        return node is not JsonValue value ? null : value.GetValueKind() switch
        {
            System.Text.Json.JsonValueKind.String => value.GetValue<string>(),
            System.Text.Json.JsonValueKind.True => true,
            System.Text.Json.JsonValueKind.False => false,
            System.Text.Json.JsonValueKind.Number => decimal.Parse(value.ToJsonString(), CultureInfo.InvariantCulture),
            _ => null
        };
    }

    private sealed class Comparer : IComparer<object?>
    {
        public static readonly Comparer Instance = new();

        public int Compare(object? x, object? y) => (x, y) switch
        {
            (null, null) => 0,
            (null, _) => -1,
            (_, null) => 1,
            (decimal a, decimal b) => a.CompareTo(b),
            (bool a, bool b) => a.CompareTo(b),
            _ => string.Compare(Convert.ToString(x, CultureInfo.InvariantCulture), Convert.ToString(y, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase)
        };
    }

    private sealed class Parser(string text)
    {
        private int _position;

        public Func<JsonObject, object?> Parse()
        {
            var expression = Or();
            Skip();
            if (_position < text.Length) throw new FormatException($"Unexpected '{text[_position..]}' in $filter");
            return expression;
        }

        private Func<JsonObject, object?> Or()
        {
            var left = And();
            while (Keyword("or"))
            {
                var l = left; var r = And();
                left = row => l(row) is true || r(row) is true;
            }
            return left;
        }

        private Func<JsonObject, object?> And()
        {
            var left = Unary();
            while (Keyword("and"))
            {
                var l = left; var r = Unary();
                left = row => l(row) is true && r(row) is true;
            }
            return left;
        }

        private Func<JsonObject, object?> Unary()
        {
            // Here not takes in the whole comparison that follows, so "not Active eq true" reads
            // as not (Active eq true); in OData, not binds tighter than eq.
            if (Keyword("not"))
            {
                var operand = Unary();
                return row => operand(row) is not true;
            }

            var left = Operand();
            foreach (var op in new[] { "eq", "ne", "gt", "ge", "lt", "le" })
            {
                if (!Keyword(op)) continue;
                var right = Operand();
                return row =>
                {
                    var a = left(row); var b = right(row);
                    // Nulls sort below every value here, so "Amount gt null" holds for any row
                    // with an amount and "Amount lt 5" holds for a row without one; in OData, gt,
                    // ge, lt and le with one null operand are false.
                    var order = b is DateTime when_b && a is string text_a && DateTime.TryParse(text_a, CultureInfo.InvariantCulture, out var when_a)
                        ? when_a.CompareTo(when_b)
                        : Comparer.Instance.Compare(a, b);
                    return op switch
                    {
                        "eq" => order == 0, "ne" => order != 0, "gt" => order > 0, "ge" => order >= 0, "lt" => order < 0, _ => order <= 0
                    };
                };
            }
            return left;
        }

        private Func<JsonObject, object?> Operand()
        {
            Skip();
            var c = text[_position];
            if (c == '(')
            {
                _position++;
                var inner = Or();
                Expect(')');
                return inner;
            }
            if (c == '\'') { var literal = Quoted(); return _ => literal; }
            if (char.IsDigit(c) || c == '-')
            {
                var start = _position++;
                while (_position < text.Length && (char.IsDigit(text[_position]) || text[_position] == '.')) _position++;
                var number = decimal.Parse(text[start.._position], CultureInfo.InvariantCulture);
                if (_position < text.Length && "MmDdLl".Contains(text[_position])) _position++;
                return _ => number;
            }

            var name = Identifier();
            switch (name.ToLowerInvariant())
            {
                case "null": return _ => null;
                case "true": return _ => true;
                case "false": return _ => false;
                case "datetime":
                {
                    var when = DateTime.Parse(Quoted(), CultureInfo.InvariantCulture);
                    return _ => when;
                }
                case "guid":
                {
                    var id = Quoted();
                    return _ => id;
                }
            }

            Skip();
            if (_position < text.Length && text[_position] == '(')
            {
                _position++;
                var arguments = new List<Func<JsonObject, object?>> { Or() };
                while (Accept(',')) arguments.Add(Or());
                Expect(')');
                string? Text(JsonObject row, int index) => Convert.ToString(arguments[index](row), CultureInfo.InvariantCulture);
                return name.ToLowerInvariant() switch
                {
                    "contains" => row => Text(row, 0)?.Contains(Text(row, 1) ?? "", StringComparison.OrdinalIgnoreCase) == true,
                    "startswith" => row => Text(row, 0)?.StartsWith(Text(row, 1) ?? "", StringComparison.OrdinalIgnoreCase) == true,
                    "endswith" => row => Text(row, 0)?.EndsWith(Text(row, 1) ?? "", StringComparison.OrdinalIgnoreCase) == true,
                    "substringof" => row => Text(row, 1)?.Contains(Text(row, 0) ?? "", StringComparison.OrdinalIgnoreCase) == true,
                    "tolower" => row => Text(row, 0)?.ToLowerInvariant(),
                    "toupper" => row => Text(row, 0)?.ToUpperInvariant(),
                    _ => throw new FormatException($"Unknown function '{name}' in $filter")
                };
            }

            return row => Value(row, name);
        }

        private string Identifier()
        {
            Skip();
            var start = _position;
            while (_position < text.Length && (char.IsLetterOrDigit(text[_position]) || text[_position] is '_' or '/')) _position++;
            if (start == _position) throw new FormatException($"Expected a name at '{text[start..]}' in $filter");
            return text[start.._position];
        }

        private string Quoted()
        {
            Expect('\'');
            var value = new System.Text.StringBuilder();
            while (true)
            {
                if (_position >= text.Length) throw new FormatException("Unterminated text in $filter");
                var c = text[_position++];
                if (c == '\'')
                {
                    if (_position < text.Length && text[_position] == '\'') { value.Append('\''); _position++; continue; }
                    return value.ToString();
                }
                value.Append(c);
            }
        }

        private bool Keyword(string word)
        {
            Skip();
            if (_position + word.Length > text.Length || string.Compare(text, _position, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            var end = _position + word.Length;
            if (end < text.Length && char.IsLetterOrDigit(text[end])) return false;
            _position = end;
            return true;
        }

        private bool Accept(char c)
        {
            Skip();
            if (_position < text.Length && text[_position] == c) { _position++; return true; }
            return false;
        }

        private void Expect(char c)
        {
            if (!Accept(c)) throw new FormatException($"Expected '{c}' in $filter");
        }

        private void Skip()
        {
            while (_position < text.Length && char.IsWhiteSpace(text[_position])) _position++;
        }
    }
}
