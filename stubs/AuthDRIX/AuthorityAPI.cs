// Stand-in for the Ixlevan Authority desktop client's API (AuthDRIX), which is installed with the client and can't be
// had here. It holds only the members the Ixlevan Authority connector (131) calls. The client's session and its
// module database are AuthorityDatabase's: a signed-in user and the module tables, filled by whoever runs it.
using System.Globalization;

namespace AuthDRIX
{
    /// <summary>
    /// The client's API object: who is signed in, module data looked up by an SMSQL expression, and the module
    /// dialogs (which need the desktop client's windows: here they never show, and answer as a dismissed dialog).
    /// </summary>
    public class AuthorityAPI
    {
        /// <summary>The answer of a module dialog that did not show or was dismissed.</summary>
        private const string DIALOG_NOT_SHOWN = "1";

        public string UserName => AuthorityDatabase.UserName;

        public string DBServerName => AuthorityDatabase.ServerName;

        public bool IsActive() => AuthorityDatabase.UserName != null;

        /// <summary>
        /// The value of data_field in the first record that meets every condition of the lookup query, which joins
        /// conditions 'MODULE.FIELD op value' with '&amp;' (op one of = &lt;&gt; &gt;= &lt;= &gt; &lt;); the
        /// conditions name one module. Numbers and dd/MM/yyyy dates compare by value, other text without case.
        /// </summary>
        public string GetModuleData(string lookup_query, string data_field)
        {
            if (!IsActive())
                throw new InvalidOperationException("Not logged in to Authority");

            var conditions = lookup_query.Trim().Trim('"').Split('&', StringSplitOptions.RemoveEmptyEntries).Select(Condition.Parse).ToList();
            if (conditions.Count == 0)
                throw new ArgumentException("The lookup query holds no condition");

            var module = conditions[0].Module;
            if (conditions.Any(condition => !string.Equals(condition.Module, module, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException("The lookup query's conditions name more than one module");

            var record = AuthorityDatabase.Records(module).FirstOrDefault(row => conditions.All(condition => condition.IsMetBy(row)))
                ?? throw new InvalidOperationException($"No {module} record matches '{lookup_query}'");

            return record.TryGetValue(data_field, out var value) ? value : throw new ArgumentException($"Module {module} has no field {data_field}");
        }

        public string ShowModuleXML(string prog_alias, string remote_id) => DIALOG_NOT_SHOWN;

        private sealed record Condition(string Module, string Field, string Operator, string Value)
        {
            private static readonly string[] OPERATORS = ["<>", ">=", "<=", "=", ">", "<"];

            public static Condition Parse(string text)
            {
                foreach (var op in OPERATORS)
                {
                    var at = text.IndexOf(op, StringComparison.Ordinal);
                    if (at <= 0)
                        continue;

                    var name = text[..at].Trim();
                    var dot = name.IndexOf('.');
                    if (dot <= 0)
                        throw new ArgumentException($"'{name}' names no module (MODULE.FIELD)");

                    return new Condition(name[..dot], name[(dot + 1)..], op, text[(at + op.Length)..].Trim().Trim('\'', '"'));
                }

                throw new ArgumentException($"'{text}' is no condition");
            }

            public bool IsMetBy(IReadOnlyDictionary<string, string> record)
            {
                if (!record.TryGetValue(Field, out var value))
                    return false;

                var order = Compare(value, Value);
                return Operator switch
                {
                    "=" => order == 0,
                    "<>" => order != 0,
                    ">=" => order >= 0,
                    "<=" => order <= 0,
                    ">" => order > 0,
                    _ => order < 0,
                };
            }

            private static int Compare(string left, string right)
            {
                if (decimal.TryParse(left, NumberStyles.Number, CultureInfo.InvariantCulture, out var left_number)
                    && decimal.TryParse(right, NumberStyles.Number, CultureInfo.InvariantCulture, out var right_number))
                    return left_number.CompareTo(right_number);

                if (DateTime.TryParseExact(left, "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var left_date)
                    && DateTime.TryParseExact(right, "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var right_date))
                    return left_date.CompareTo(right_date);

                return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>
    /// The desktop client's session (the signed-in user and server) and the module tables it reads, one list of
    /// records (field name to value) per module.
    /// </summary>
    public static class AuthorityDatabase
    {
        private static readonly Dictionary<string, List<IReadOnlyDictionary<string, string>>> _modules = new(StringComparer.OrdinalIgnoreCase);
        private static readonly object _lock = new();

        public static string? UserName { get; private set; }

        public static string? ServerName { get; private set; }

        public static void SignIn(string user_name, string server_name)
        {
            UserName = user_name;
            ServerName = server_name;
        }

        public static void SignOut() => UserName = ServerName = null;

        public static void Add(string module, IReadOnlyDictionary<string, string> record)
        {
            lock (_lock)
            {
                if (!_modules.TryGetValue(module, out var records))
                    _modules[module] = records = [];
                records.Add(new Dictionary<string, string>(record, StringComparer.OrdinalIgnoreCase));
            }
        }

        public static void Clear()
        {
            lock (_lock)
                _modules.Clear();
        }

        internal static IReadOnlyList<IReadOnlyDictionary<string, string>> Records(string module)
        {
            lock (_lock)
                return _modules.TryGetValue(module, out var records) ? records.ToList() : [];
        }
    }
}

namespace Interop.AuthDRIX
{
    /// <summary>
    /// The same API through the client's COM interop (6.5 to 6.9): its methods take their arguments by reference.
    /// </summary>
    public interface AuthorityAPI
    {
        string UserName { get; }

        string DBServerName { get; }

        bool IsActive();

        string GetModuleData(ref object lookup_query, ref object data_field);

        string ShowModuleXML(ref string prog_alias, ref string remote_id);
    }

    public class AuthorityAPIClass : AuthorityAPI
    {
        private readonly global::AuthDRIX.AuthorityAPI _api = new();

        public string UserName => _api.UserName;

        public string DBServerName => _api.DBServerName;

        public bool IsActive() => _api.IsActive();

        public string GetModuleData(ref object lookup_query, ref object data_field) => _api.GetModuleData((string)lookup_query, (string)data_field);

        public string ShowModuleXML(ref string prog_alias, ref string remote_id) => _api.ShowModuleXML(prog_alias, remote_id);
    }
}
