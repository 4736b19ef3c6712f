using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Filter;

/// <summary>
/// Fills the placeholders of a text from a filter context. A placeholder is written
/// {{ member }} and may step into members and pipe the value through methods, for example
/// {{ frontend["queue"]|property("queueId") }}, {{ fields["Name"]|toUpper }} or
/// {{ metadata["Lines"][0] }}. Method arguments are "text" or 'text', whole or decimal numbers,
/// or member paths. Text outside placeholders is kept as written.
/// </summary>
public class FilterHelper
{
    private readonly IFilterContext _context;
    private readonly ILogger _logger;

    public FilterHelper(IFilterContext context, ILogger logger = null)
    {
        _context = context ?? throw new ArgumentNullException(nameof(context));
        _logger = logger ?? NullLogger.Instance;
    }

    /// <summary>
    /// Replaces each placeholder with its value's text. With wrap set, a placeholder that cannot be
    /// evaluated is logged and kept in the output as written; without it, the failure is thrown
    /// as a FilterHelperException. With encodeResults set, each value is HTML-encoded (for HTML
    /// e-mail bodies).
    /// </summary>
    public async Task<FilterResult> Process(string input, bool wrap = true, bool encodeResults = false)
    {
        if (string.IsNullOrEmpty(input))
        {
            return new FilterResult(input);
        }

        var output = new StringBuilder();
        var position = 0;
        var success = true;
        while (position < input.Length)
        {
            var start = input.IndexOf("{{", position, StringComparison.Ordinal);
            var end = start < 0 ? -1 : input.IndexOf("}}", start + 2, StringComparison.Ordinal);
            if (start < 0 || end < 0)
            {
                output.Append(input, position, input.Length - position);
                break;
            }

            output.Append(input, position, start - position);
            var placeholder = input.Substring(start, end + 2 - start);
            try
            {
                var value = await Evaluate(input.Substring(start + 2, end - start - 2));
                output.Append(encodeResults ? System.Net.WebUtility.HtmlEncode(Render(value)) : Render(value));
            }
            catch (Exception e) when (wrap)
            {
                _logger.LogWarning(e, "Unable to evaluate placeholder {placeholder}", placeholder);
                output.Append(placeholder);
                success = false;
            }
            catch (FilterHelperException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new FilterHelperException($"Unable to evaluate placeholder {placeholder}", e);
            }

            position = end + 2;
        }

        return new FilterResult(output.ToString(), success);
    }

    /// <summary>
    /// As Process above, against the given context in place of this helper's own; a null context
    /// uses this helper's (the form the connector settings (038), indexing (056) and admin API (016)
    /// call it in).
    /// </summary>
    public Task<FilterResult> Process(string input, bool wrap, IFilterContext context)
    {
        return context == null ? Process(input, wrap) : new FilterHelper(context, _logger).Process(input, wrap);
    }

    /// <summary>
    /// As Process above, with inputData as the current item: the item's members (or, for data that is
    /// not an object, the item under its own name) are reached by name ahead of the context's (the
    /// upload settings projector (056) fills a field set's fields from each record of its source).
    /// </summary>
    public Task<FilterResult> Process(string input, IFilterData inputData)
    {
        return inputData == null ? Process(input) : new FilterHelper(new InputContext(_context, inputData), _logger).Process(input);
    }

    /// <summary>
    /// A builder over this helper's context, for callers that add members of their own (the indexing
    /// CSV metadata output (056) adds each grid row).
    /// </summary>
    public FilterContextBuilder ToBuilder() => new FilterContextBuilder(_context.Methods, _context.Members);

    public static string MaintainFileExtension(string name, string originalName)
    {
        // A processed file name keeps the original's extension (the forms artefact outputs and the
        // indexing rename stage name files from templates that may leave it out).
        var extension = System.IO.Path.GetExtension(originalName);
        if (string.IsNullOrEmpty(extension) || string.IsNullOrEmpty(name) ||
            name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
            return name;
        return name + extension;
    }

    /// <summary>
    /// Whether the text holds a "{{...}}" placeholder that Process would evaluate (the upload outputs
    /// process a path only when it does).
    /// </summary>
    public static bool ContainsFilters(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return false;
        }

        var start = input.IndexOf("{{", StringComparison.Ordinal);
        return start >= 0 && input.IndexOf("}}", start + 2, StringComparison.Ordinal) >= 0;
    }

    /// <summary>
    /// The filter data of a source that is one placeholder ("{{ fields[\"Lines\"] }}") or its bare
    /// expression, for callers that map whole values (grids, collections) rather than text (the
    /// update-metadata stages of 056). A source that can't be evaluated gives null.
    /// </summary>
    public async Task<IFilterData> GetFilterData(string source)
    {
        var expression = source?.Trim();
        if (string.IsNullOrEmpty(expression))
        {
            return null;
        }

        if (expression.StartsWith("{{", StringComparison.Ordinal) && expression.EndsWith("}}", StringComparison.Ordinal) &&
            expression.IndexOf("}}", StringComparison.Ordinal) == expression.Length - 2)
        {
            expression = expression.Substring(2, expression.Length - 4);
        }

        try
        {
            return await Evaluate(expression);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Unable to evaluate {source}", source);
            return null;
        }
    }

    /// <summary>
    /// As GetFilterData above, with the source resolved relative to the given item as Process with
    /// input data does, so a nested field set can name a collection of its enclosing record (056).
    /// </summary>
    public Task<IFilterData> GetFilterData(string source, IFilterData relativeTo)
    {
        return relativeTo == null ? GetFilterData(source) : new FilterHelper(new InputContext(_context, relativeTo), _logger).GetFilterData(source);
    }

    /// <summary>
    /// Evaluates one expression (the text between the braces) to its filter data.
    /// </summary>
    public Task<IFilterData> Evaluate(string expression)
    {
        var parser = new Parser(expression ?? string.Empty);
        var node = parser.ParseExpression();
        parser.ExpectEnd();
        return node(_context);
    }

    private static string Render(IFilterData value)
    {
        return value switch
        {
            null => string.Empty,
            IFilterStringable stringable => stringable.ToString(),
            IFilterCollectionData collection => string.Join(", ", collection.Select(Render)),
            _ => value.ToString()
        };
    }

    /// <summary>
    /// A context whose members are the current item's, then the outer context's.
    /// </summary>
    private sealed class InputContext : IFilterContext, IFilterMemberCollection
    {
        private readonly IFilterContext _outer;
        private readonly IFilterData _input;

        public InputContext(IFilterContext outer, IFilterData input)
        {
            _outer = outer;
            _input = input;
        }

        public IFilterMethodCollection Methods => _outer.Methods;

        public IFilterMemberCollection Members => this;

        public IFilterData this[string key] => Own(key) ?? _outer.Members[key];

        public IEnumerator<IFilterData> GetEnumerator()
        {
            var own = _input is IFilterObjectData data ? data.ToList() : new List<IFilterData> { _input };
            return own.Concat(_outer.Members.Where(m => Own(m.Name) == null)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        private IFilterData Own(string key)
        {
            return _input is IFilterObjectData data ? data[key] : _input.Name == key ? _input : null;
        }
    }

    private delegate Task<IFilterData> Node(IFilterContext context);

    /// <summary>
    /// Reads an expression: a member path followed by any number of |method(arguments).
    /// </summary>
    private sealed class Parser
    {
        private readonly string _text;
        private int _position;

        public Parser(string text) => _text = text;

        public Node ParseExpression()
        {
            var node = ParsePath();
            SkipSpaces();
            while (Peek() == '|')
            {
                _position++;
                var name = ReadIdentifier();
                var arguments = new List<Node>();
                SkipSpaces();
                if (Peek() == '(')
                {
                    _position++;
                    SkipSpaces();
                    if (Peek() != ')')
                    {
                        do
                        {
                            arguments.Add(ParseArgument());
                            SkipSpaces();
                        } while (TryRead(','));
                    }

                    Expect(')');
                }

                node = Call(node, name, arguments);
                SkipSpaces();
            }

            return node;
        }

        public void ExpectEnd()
        {
            SkipSpaces();
            if (_position < _text.Length)
            {
                throw new FilterHelperException($"Unexpected '{_text[_position]}' at {_position} in '{_text}'");
            }
        }

        private Node ParseArgument()
        {
            SkipSpaces();
            var c = Peek();
            if (c == '"' || c == '\'')
            {
                var text = ReadString();
                return _ => Task.FromResult<IFilterData>(new FilterPrimitive<string>("string", text));
            }

            if (char.IsDigit(c) || c == '-')
            {
                var start = _position;
                _position++;
                while (char.IsDigit(Peek()) || Peek() == '.')
                {
                    _position++;
                }

                var number = _text.Substring(start, _position - start);
                if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out var whole))
                {
                    return _ => Task.FromResult<IFilterData>(new FilterPrimitive<int>("int", whole));
                }

                var fraction = decimal.Parse(number, NumberStyles.Number, CultureInfo.InvariantCulture);
                return _ => Task.FromResult<IFilterData>(new FilterPrimitive<decimal>("decimal", fraction));
            }

            return ParseExpression();
        }

        private Node ParsePath()
        {
            var name = ReadIdentifier();
            IFilterNode locator = new ContextLocatorFilterNode(name);
            Node node = context => locator.Execute(context, null);
            while (true)
            {
                SkipSpaces();
                IFilterNode step;
                if (TryRead('['))
                {
                    SkipSpaces();
                    if (Peek() == '"' || Peek() == '\'')
                    {
                        step = new ObjectPropertyFilterNode(ReadString());
                    }
                    else
                    {
                        var start = _position;
                        while (char.IsDigit(Peek()))
                        {
                            _position++;
                        }

                        if (start == _position)
                        {
                            throw new FilterHelperException($"Expected a key or an index at {_position} in '{_text}'");
                        }

                        step = new CollectionValueFilterNode(int.Parse(_text.Substring(start, _position - start), CultureInfo.InvariantCulture));
                    }

                    SkipSpaces();
                    Expect(']');
                }
                else if (Peek() == '.' && _position + 1 < _text.Length && IsIdentifierStart(_text[_position + 1]))
                {
                    _position++;
                    step = new ObjectPropertyFilterNode(ReadIdentifier());
                }
                else
                {
                    return node;
                }

                var previous = node;
                var current = step;
                node = async context => await current.Execute(context, await previous(context));
            }
        }

        private static Node Call(Node input, string name, List<Node> arguments)
        {
            return async context =>
            {
                var method = context.Methods.FirstOrDefault(m => m.Name == name)
                             ?? throw new FilterHelperException($"Unknown method '{name}'");
                var value = await input(context);
                var args = new IFilterData[arguments.Count];
                for (var i = 0; i < arguments.Count; i++)
                {
                    args[i] = await arguments[i](context);
                }

                var result = method.Execute(value, args);
                return result == null ? null : await result;
            };
        }

        private string ReadIdentifier()
        {
            SkipSpaces();
            var start = _position;
            if (!IsIdentifierStart(Peek()))
            {
                throw new FilterHelperException($"Expected a name at {_position} in '{_text}'");
            }

            while (char.IsLetterOrDigit(Peek()) || Peek() == '_')
            {
                _position++;
            }

            return _text.Substring(start, _position - start);
        }

        private string ReadString()
        {
            var quote = _text[_position++];
            var value = new StringBuilder();
            while (_position < _text.Length && _text[_position] != quote)
            {
                if (_text[_position] == '\\' && _position + 1 < _text.Length)
                {
                    _position++;
                }

                value.Append(_text[_position++]);
            }

            Expect(quote);
            return value.ToString();
        }

        private static bool IsIdentifierStart(char c) => char.IsLetter(c) || c == '_';

        private char Peek() => _position < _text.Length ? _text[_position] : '\0';

        private bool TryRead(char c)
        {
            SkipSpaces();
            if (Peek() != c)
            {
                return false;
            }

            _position++;
            return true;
        }

        private void Expect(char c)
        {
            if (!TryRead(c))
            {
                throw new FilterHelperException($"Expected '{c}' at {_position} in '{_text}'");
            }
        }

        private void SkipSpaces()
        {
            while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
            {
                _position++;
            }
        }
    }
}

/// <summary>
/// ContainsFilters in the form the data-source test (016) calls it.
/// </summary>
public static class FilterStringExtensions
{
    public static bool ContainsFilters(this string input) => FilterHelper.ContainsFilters(input);
}
