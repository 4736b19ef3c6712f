using System.Text;

namespace PriraTor.Connectors.Shared.Http;

/// <summary>
/// Object capturing an API method URL and parameters with a fluent API to specify
/// how it should be constructed, by adding path segments and query parameters incrementally.
/// </summary>
/// <remarks>
/// <para>
/// Given that this type and its usages are meant to encapsulate a details about an API
/// method's URL, URL path segments and URL query parameters must be provided unencoded.
/// For example given an API method's URL:
/// https://example.com/foo/bar/baz?id=abc
/// The path segments are all values separated by the '/', but the scheme and the host.
/// The query parameters are all key-value pairs which come after the '?'.
/// You must also exclude the preceding '?' delimeter. The single query parameter above
/// can be encapsulated by 'id:abc'
/// </para>
/// <para>
/// Path segments are added first, then query parameters are added when building the string.
/// </para>
/// </remarks>
/// <remarks>
/// Construction of the path and query occurs at the point of calling 'Build' so the builder
/// is not mutated and thus, can be re-used and built as many times as required.
/// </remarks>
public sealed class PathAndQueryBuilder
{
    private readonly string _basePath;
    private readonly List<Segment> _segments = [];
    private readonly List<IQueryParameter> _parameters = [];

    public PathAndQueryBuilder(string base_path)
    {
        ArgumentNullException.ThrowIfNull(base_path);
        _basePath = base_path;
    }

    public PathAndQueryBuilder AppendSegment(string segment) => AppendSegment(new Segment(segment));

    public PathAndQueryBuilder AppendSegment<T>(T segment) => AppendSegment(new Segment(segment?.ToString()));

    private PathAndQueryBuilder AppendSegment(Segment segment)
    {
        segment.Validate();
        _segments.Add(segment);
        return this;
    }

    public PathAndQueryBuilder AppendParameter(string key, string value) => AppendParameter(new SingleValueQueryParameter(key, value));

    public PathAndQueryBuilder AppendParameter<T>(string key, T value) => AppendParameter(new SingleValueQueryParameter(key, value?.ToString()));

    public PathAndQueryBuilder AppendMultiValueParameter(
        string key,
        IEnumerable<string>? values,
        char delimiter = ',',
        bool escape_delimiter = false)
    {
        return AppendParameter(
            new MultiValueQueryParameter(
                Key: key,
                Values: values?.ToArray(),
                Delimiter: delimiter,
                EscapeDelimiter: escape_delimiter));
    }

    public PathAndQueryBuilder AppendMultiValueParameter<T>(
        string key,
        IEnumerable<T>? values,
        char delimiter = ',',
        bool escape_delimiter = false)
    {
        return AppendParameter(
            new MultiValueQueryParameter(
                Key: key,
                Values: values?.Select(v => v?.ToString()).ToArray(),
                Delimiter: delimiter,
                EscapeDelimiter: escape_delimiter));
    }

    private PathAndQueryBuilder AppendParameter(IQueryParameter parameter)
    {
        parameter.Validate();
        _parameters.Add(parameter);
        return this;
    }

    /// <summary>
    /// Each call builds a fresh string from the stored parts, so repeated calls give the same
    /// result. Example: base "api/", segments "a b" and 5, parameter id=x gives "api/a%20b/5?id=x".
    /// </summary>
    public string Build()
    {
        // An empty base path gets no leading separator before the first segment.
        var sb = new StringBuilder(_basePath);

        foreach (var segment in _segments)
        {
            // A separator is only added when the text so far doesn't end in '/', so a base path
            // ending in a slash isn't doubled.
            if (sb.Length > 0 && sb[^1] != '/') sb.Append('/');
            segment.AppendTo(sb);
        }

        if (_parameters.Count > 0)
        {
            sb.Append('?');

            foreach (var parameter in _parameters)
            {
                // The first parameter follows '?' directly; every later one gets '&'.
                if (sb[^1] != '?') sb.Append('&');
                parameter.AppendTo(sb);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Segments are escaped as data, so a '/' inside a value becomes %2F rather than adding a path
    /// level.
    /// </summary>
    private record Segment(string? Value)
    {
        public void Validate()
        {
            if (string.IsNullOrEmpty(Value))
            {
                throw new Exception("Segment is null or empty");
            }
        }

        public void AppendTo(StringBuilder sb) => sb.Append(Uri.EscapeDataString(Value!)); // Should have thrown in Validate
    }

    private record SingleValueQueryParameter(string? Key, string? Value) : IQueryParameter
    {
        public void Validate()
        {
            if (string.IsNullOrEmpty(Key))
            {
                throw new Exception("Parameter key is null or empty");
            }
        }

        public void AppendTo(StringBuilder sb)
        {
            sb.Append(Uri.EscapeDataString(Key!)); // Should have thrown in Validate
            sb.Append('=');

            // A null or empty value is written as "key=" with nothing after it, not left out.
            if (!string.IsNullOrEmpty(Value))
            {
                sb.Append(Uri.EscapeDataString(Value));
            }
        }
    }

    /// <summary>
    /// Values are joined into one parameter, e.g. key ids with values 1,2 and delimiter ',' gives
    /// "ids=1,2", or "ids=1%2C2" when EscapeDelimiter is true.
    /// </summary>
    private record MultiValueQueryParameter(string? Key, string?[]? Values, char Delimiter, bool EscapeDelimiter = false) : IQueryParameter
    {
        public void Validate()
        {
            if (string.IsNullOrEmpty(Key))
            {
                throw new Exception("Parameter key is null or empty");
            }
        }

        public void AppendTo(StringBuilder sb)
        {
            sb.Append(Uri.EscapeDataString(Key!)); // Should have thrown in Validate
            sb.Append('=');

            if (Values is not null && Values.Length > 0)
            {
                AppendValueTo(sb, Values[0]);

                foreach (var v in Values.Skip(1))
                {
                    AppendValueTo(sb, v, true);
                }
            }
        }

        /// <summary>
        /// Null or empty items still get their delimiter, so [a, null, b] becomes "a,,b" and keeps
        /// each item's position.
        /// </summary>
        private void AppendValueTo(StringBuilder sb, string? value, bool prepend_delimiter = false)
        {
            if (prepend_delimiter)
            {
                if (EscapeDelimiter) sb.Append(Uri.EscapeDataString(Delimiter.ToString()));
                else sb.Append(Delimiter);
            }
            if (!string.IsNullOrEmpty(value))
            {
                sb.Append(Uri.EscapeDataString(value));
            }
        }
    }

    private interface IQueryParameter
    {
        void Validate();

        void AppendTo(StringBuilder sb);
    }
}
