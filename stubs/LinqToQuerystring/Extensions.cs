// Stand-in for the LinqToQuerystring library (not served here): IQueryable<T>.LinqToQuerystring(query) applies the
// OData (v3) query options $filter, $orderby, $skip and $top of a query string to the query. $filter takes eq ne gt ge
// lt le, and or not, parentheses, substringof/startswith/endswith/tolower/toupper, property paths (a/b), string,
// number, true/false, null, datetime'...' and guid'...' literals. Other options ($select, ...) are left alone.
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace LinqToQuerystring
{
    public static class Extensions
    {
        public static IQueryable<T> LinqToQuerystring<T>(this IQueryable<T> query, string queryString)
        {
            foreach (var (name, value) in Options(queryString))
            {
                switch (name.ToLowerInvariant())
                {
                    case "$filter":
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            var parameter = Expression.Parameter(typeof(T), "x");
                            var body = new FilterParser(value, parameter).Parse();
                            query = query.Where(Expression.Lambda<Func<T, bool>>(body, parameter));
                        }
                        break;
                    case "$orderby":
                        query = OrderBy(query, value);
                        break;
                    case "$skip":
                        query = query.Skip(int.Parse(value, CultureInfo.InvariantCulture));
                        break;
                    case "$top":
                        query = query.Take(int.Parse(value, CultureInfo.InvariantCulture));
                        break;
                }
            }
            return query;
        }

        /// <summary>The options in the order $filter, $orderby, $skip, $top, whatever order the text has.</summary>
        private static IEnumerable<(string, string)> Options(string queryString)
        {
            var options = (queryString ?? string.Empty).TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(part => part.Split('=', 2))
                .Select(pair => (pair[0].Trim(), pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : string.Empty))
                .ToList();
            var order = new[] { "$filter", "$orderby", "$skip", "$top" };
            return options.Where(o => order.Contains(o.Item1.ToLowerInvariant())).OrderBy(o => Array.IndexOf(order, o.Item1.ToLowerInvariant()));
        }

        private static IQueryable<T> OrderBy<T>(IQueryable<T> query, string value)
        {
            var first = true;
            foreach (var clause in value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var parts = clause.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var descending = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
                var parameter = Expression.Parameter(typeof(T), "x");
                var property = FilterParser.Property(parameter, parts[0]);
                var key = Expression.Lambda(property, parameter);
                var method = (first ? (descending ? "OrderByDescending" : "OrderBy") : (descending ? "ThenByDescending" : "ThenBy"));
                query = (IQueryable<T>)query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), method, new[] { typeof(T), property.Type }, query.Expression, Expression.Quote(key)));
                first = false;
            }
            return query;
        }
    }

    /// <summary>A recursive-descent parser of an OData $filter into an expression over the parameter.</summary>
    internal sealed class FilterParser
    {
        private readonly List<string> _tokens;
        private readonly ParameterExpression _parameter;
        private int _position;

        public FilterParser(string text, ParameterExpression parameter)
        {
            _tokens = Tokenise(text);
            _parameter = parameter;
        }

        public Expression Parse()
        {
            var result = ParseOr();
            if (_position != _tokens.Count)
            {
                throw new FormatException($"Unexpected '{_tokens[_position]}' in the filter");
            }
            return result;
        }

        private string Peek => _position < _tokens.Count ? _tokens[_position] : null;

        private string Next() => _position < _tokens.Count ? _tokens[_position++] : throw new FormatException("The filter ends too early");

        private bool Accept(string token)
        {
            if (string.Equals(Peek, token, StringComparison.OrdinalIgnoreCase))
            {
                _position++;
                return true;
            }
            return false;
        }

        private Expression ParseOr()
        {
            var left = ParseAnd();
            while (Accept("or"))
            {
                left = Expression.OrElse(left, ParseAnd());
            }
            return left;
        }

        private Expression ParseAnd()
        {
            var left = ParseNot();
            while (Accept("and"))
            {
                left = Expression.AndAlso(left, ParseNot());
            }
            return left;
        }

        private Expression ParseNot() => Accept("not") ? Expression.Not(ParseNot()) : ParseComparison();

        private Expression ParseComparison()
        {
            var left = ParsePrimary();
            var op = Peek?.ToLowerInvariant();
            if (op is "eq" or "ne" or "gt" or "ge" or "lt" or "le")
            {
                _position++;
                var right = ParsePrimary();
                (left, right) = Align(left, right);
                if (left.Type == typeof(string) && op is "gt" or "ge" or "lt" or "le")
                {
                    var compare = Expression.Call(typeof(string).GetMethod(nameof(string.CompareOrdinal), new[] { typeof(string), typeof(string) }), left, right);
                    left = compare;
                    right = Expression.Constant(0);
                }
                return op switch
                {
                    "eq" => Expression.Equal(left, right),
                    "ne" => Expression.NotEqual(left, right),
                    "gt" => Expression.GreaterThan(left, right),
                    "ge" => Expression.GreaterThanOrEqual(left, right),
                    "lt" => Expression.LessThan(left, right),
                    _ => Expression.LessThanOrEqual(left, right),
                };
            }
            return left;
        }

        private Expression ParsePrimary()
        {
            var token = Next();
            if (token == "(")
            {
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            if (token.StartsWith('\''))
            {
                return Expression.Constant(token[1..^1].Replace("''", "'"));
            }
            if (token.StartsWith("datetime'", StringComparison.OrdinalIgnoreCase))
            {
                return Expression.Constant(DateTime.Parse(token[9..^1], CultureInfo.InvariantCulture));
            }
            if (token.StartsWith("guid'", StringComparison.OrdinalIgnoreCase))
            {
                return Expression.Constant(Guid.Parse(token[5..^1]));
            }
            if (token.Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return Expression.Constant(null);
            }
            if (token.Equals("true", StringComparison.OrdinalIgnoreCase) || token.Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                return Expression.Constant(bool.Parse(token));
            }
            if (char.IsDigit(token[0]) || (token[0] == '-' && token.Length > 1))
            {
                return Number(token);
            }
            if (Peek == "(")
            {
                _position++;
                var arguments = new List<Expression> { ParseOr() };
                while (Accept(","))
                {
                    arguments.Add(ParseOr());
                }
                Expect(")");
                return Function(token.ToLowerInvariant(), arguments);
            }
            return Property(_parameter, token);
        }

        private void Expect(string token)
        {
            if (!Accept(token))
            {
                throw new FormatException($"'{token}' expected in the filter");
            }
        }

        private static Expression Number(string token)
        {
            var text = token.TrimEnd('m', 'M', 'd', 'D', 'f', 'F', 'L', 'l');
            if (text.Contains('.') || token.EndsWith('m') || token.EndsWith('M'))
            {
                return Expression.Constant(decimal.Parse(text, CultureInfo.InvariantCulture));
            }
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var whole) && (whole > int.MaxValue || whole < int.MinValue)
                ? Expression.Constant(whole)
                : Expression.Constant(int.Parse(text, CultureInfo.InvariantCulture));
        }

        private static Expression Function(string name, List<Expression> arguments)
        {
            Expression Text(Expression e) => e.Type == typeof(string) ? e : Expression.Call(e, typeof(object).GetMethod(nameof(ToString)));
            Expression NotNull(Expression target, Expression call) =>
                Expression.AndAlso(Expression.NotEqual(target, Expression.Constant(null, typeof(string))), call);
            switch (name)
            {
                case "substringof":
                {
                    var target = Text(arguments[1]);
                    return NotNull(target, Expression.Call(target, typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) }), Text(arguments[0])));
                }
                case "startswith":
                {
                    var target = Text(arguments[0]);
                    return NotNull(target, Expression.Call(target, typeof(string).GetMethod(nameof(string.StartsWith), new[] { typeof(string) }), Text(arguments[1])));
                }
                case "endswith":
                {
                    var target = Text(arguments[0]);
                    return NotNull(target, Expression.Call(target, typeof(string).GetMethod(nameof(string.EndsWith), new[] { typeof(string) }), Text(arguments[1])));
                }
                case "tolower":
                {
                    var target = Text(arguments[0]);
                    return Expression.Condition(Expression.Equal(target, Expression.Constant(null, typeof(string))), Expression.Constant(null, typeof(string)),
                        Expression.Call(target, typeof(string).GetMethod(nameof(string.ToLowerInvariant), Type.EmptyTypes)));
                }
                case "toupper":
                {
                    var target = Text(arguments[0]);
                    return Expression.Condition(Expression.Equal(target, Expression.Constant(null, typeof(string))), Expression.Constant(null, typeof(string)),
                        Expression.Call(target, typeof(string).GetMethod(nameof(string.ToUpperInvariant), Type.EmptyTypes)));
                }
                default:
                    throw new NotSupportedException($"The filter function '{name}' is not supported");
            }
        }

        /// <summary>A property path (a/b or a.b) read null-safely: a missing link gives the default value.</summary>
        public static Expression Property(Expression root, string path)
        {
            Expression current = root;
            foreach (var name in path.Split('/', '.'))
            {
                var member = current.Type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                    ?? throw new FormatException($"'{name}' is not a property of {current.Type.Name}");
                var access = Expression.Property(current, member);
                if (current != root && !current.Type.IsValueType)
                {
                    var type = access.Type.IsValueType && Nullable.GetUnderlyingType(access.Type) == null ? typeof(Nullable<>).MakeGenericType(access.Type) : access.Type;
                    current = Expression.Condition(Expression.Equal(current, Expression.Constant(null, current.Type)),
                        Expression.Constant(null, type), Expression.Convert(access, type));
                }
                else
                {
                    current = access;
                }
            }
            return current;
        }

        /// <summary>Brings both sides of a comparison to one type (nullable where one side is, enums as text).</summary>
        private static (Expression, Expression) Align(Expression left, Expression right)
        {
            if (left.Type == right.Type)
            {
                return (left, right);
            }
            if (right is ConstantExpression { Value: null })
            {
                if (left.Type.IsValueType && Nullable.GetUnderlyingType(left.Type) == null)
                {
                    var nullable_type = typeof(Nullable<>).MakeGenericType(left.Type);
                    return (Expression.Convert(left, nullable_type), Expression.Constant(null, nullable_type));
                }
                return (left, Expression.Constant(null, left.Type));
            }
            if (left is ConstantExpression { Value: null })
            {
                var (r2, l2) = Align(right, left);
                return (l2, r2);
            }
            var left_core = Nullable.GetUnderlyingType(left.Type) ?? left.Type;
            var right_core = Nullable.GetUnderlyingType(right.Type) ?? right.Type;
            if (left_core.IsEnum && right is ConstantExpression { Value: string name })
            {
                return (left, Expression.Convert(Expression.Constant(Enum.Parse(left_core, name, true)), left.Type));
            }
            if (right is ConstantExpression constant && constant.Value is IConvertible && left_core != typeof(string))
            {
                var value = Convert.ChangeType(constant.Value, left_core, CultureInfo.InvariantCulture);
                return (left, Expression.Convert(Expression.Constant(value), left.Type));
            }
            var nullable = left.Type != left_core || right.Type != right_core;
            var target = nullable && left_core.IsValueType ? typeof(Nullable<>).MakeGenericType(left_core) : left.Type;
            return (left.Type == target ? left : Expression.Convert(left, target), right.Type == target ? right : Expression.Convert(right, target));
        }

        private static List<string> Tokenise(string text)
        {
            var tokens = new List<string>();
            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c is '(' or ')' or ',')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else
                {
                    var builder = new StringBuilder();
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] is not ('(' or ')' or ','))
                    {
                        if (text[i] == '\'')
                        {
                            // A quoted literal, with '' for a quote inside it.
                            builder.Append(text[i++]);
                            while (i < text.Length)
                            {
                                if (text[i] == '\'' && i + 1 < text.Length && text[i + 1] == '\'')
                                {
                                    builder.Append("''");
                                    i += 2;
                                }
                                else if (text[i] == '\'')
                                {
                                    builder.Append(text[i++]);
                                    break;
                                }
                                else
                                {
                                    builder.Append(text[i++]);
                                }
                            }
                        }
                        else
                        {
                            builder.Append(text[i++]);
                        }
                    }
                    tokens.Add(builder.ToString());
                }
            }
            return tokens;
        }
    }
}
