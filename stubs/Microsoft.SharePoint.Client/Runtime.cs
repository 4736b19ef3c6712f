// Stand-in for the SharePoint client object model (CSOM) runtime: the context, client objects, collections, queries
// and the request executor. Loads and calls are queued and sent on ExecuteQuery as one JSON batch
// ({"ops":[{"op":"load"|"invoke","path":[steps],"name","args"}]}) to <site>/_vti_bin/client.svc/ProcessQuery through the
// context's WebRequestExecutorFactory; the answer ({"results":[...]} or {"error":{"message","type"}}) fills the objects.
using System.Collections;
using System.Linq.Expressions;
using System.Net;
using System.Security;
using System.Text;
using System.Text.Json.Nodes;

namespace Microsoft.SharePoint.Client
{
    public enum ClientAuthenticationMode { Default = 0, FormsAuthentication = 1, Anonymous = 2 }

    /// <summary>An error the server answered for a queued request.</summary>
    public class ServerException : Exception
    {
        public ServerException(string message, string server_error_type_name) : base(message)
        {
            ServerErrorTypeName = server_error_type_name;
        }

        public string ServerErrorTypeName { get; }
        /// <summary>
        /// This stub gives one fixed code whatever the server answered; in CSOM the code comes from
        /// the server's error.
        /// </summary>
        public int ServerErrorCode => -2146232832;
    }

    public class PropertyOrFieldNotInitializedException : InvalidOperationException
    {
        public PropertyOrFieldNotInitializedException(string name)
            : base($"The property or field '{name}' has not been initialized. It has not been requested or the request has not been executed.") { }
    }

    public class ClientRequestException : Exception
    {
        public ClientRequestException(string message) : base(message) { }
    }

    /// <summary>A batch of queued loads and calls, as sent to the server.</summary>
    public class ClientRequest
    {
        internal ClientRequest(List<(JsonObject op, Action<JsonNode> apply)> operations) { Operations = operations; }
        internal List<(JsonObject op, Action<JsonNode> apply)> Operations { get; }
    }

    /// <summary>Holds a failed request in an exception's Data.</summary>
    public class ClientRequestWrapper
    {
        public ClientRequestWrapper(ClientRequest value) { Value = value; }
        public ClientRequest Value { get; }
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public abstract class WebRequestExecutor : IDisposable
    {
        public abstract HttpWebRequest WebRequest { get; }
        public abstract string RequestContentType { get; set; }
        public abstract string RequestMethod { get; set; }
        public abstract bool RequestKeepAlive { get; set; }
        public abstract WebHeaderCollection RequestHeaders { get; }
        public abstract HttpStatusCode StatusCode { get; }
        public abstract string ResponseContentType { get; }
        public abstract WebHeaderCollection ResponseHeaders { get; }
        public abstract Stream GetRequestStream();
        public abstract void Execute();
        public abstract Stream GetResponseStream();
        public virtual void Dispose() { }
    }

    public abstract class WebRequestExecutorFactory
    {
        public abstract WebRequestExecutor CreateWebRequestExecutor(ClientRuntimeContext context, string requestUrl);
    }

    /// <summary>The default factory: a plain HttpWebRequest per request.</summary>
    internal sealed class DefaultWebRequestExecutorFactory : WebRequestExecutorFactory
    {
        public override WebRequestExecutor CreateWebRequestExecutor(ClientRuntimeContext context, string requestUrl)
            => new DefaultWebRequestExecutor(context, requestUrl);

        private sealed class DefaultWebRequestExecutor : WebRequestExecutor
        {
            private readonly ClientRuntimeContext _context;
            private readonly HttpWebRequest _request;
            private Stream _requestStream;
            private HttpWebResponse _response;

            public DefaultWebRequestExecutor(ClientRuntimeContext context, string url)
            {
                _context = context;
                _request = (HttpWebRequest)System.Net.WebRequest.Create(url);
                _request.Method = "POST";
                _request.Timeout = context.RequestTimeout;
            }

            public override HttpWebRequest WebRequest => _request;
            public override string RequestContentType { get => _request.ContentType; set => _request.ContentType = value; }
            public override string RequestMethod { get => _request.Method; set => _request.Method = value; }
            public override bool RequestKeepAlive { get => _request.KeepAlive; set => _request.KeepAlive = value; }
            public override WebHeaderCollection RequestHeaders => _request.Headers;
            public override HttpStatusCode StatusCode => _response.StatusCode;
            public override string ResponseContentType => _response.ContentType;
            public override WebHeaderCollection ResponseHeaders => _response.Headers;

            public override Stream GetRequestStream()
            {
                if (_requestStream == null)
                {
                    ClientRuntimeContext.SetupRequestCredential(_context, _request);
                    _requestStream = _request.GetRequestStream();
                }
                return _requestStream;
            }

            public override void Execute()
            {
                GetRequestStream().Close();
                _response = (HttpWebResponse)_request.GetResponse();
            }

            public override Stream GetResponseStream() => _response.GetResponseStream();
            public override void Dispose() => _response?.Dispose();
        }
    }

    public class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(WebRequestExecutor executor) { WebRequestExecutor = executor; }
        public WebRequestExecutor WebRequestExecutor { get; }
    }

    /// <summary>
    /// SharePoint Online user name and password. The stand-in server takes them as Basic credentials.
    /// </summary>
    public class SharePointOnlineCredentials : ICredentials
    {
        public SharePointOnlineCredentials(string username, SecureString password)
        {
            UserName = username;
            Password = password;
        }

        public string UserName { get; }
        public SecureString Password { get; }

        public NetworkCredential GetCredential(Uri uri, string authType) => new NetworkCredential(UserName, Password);
    }

    public abstract class ClientRuntimeContext : IDisposable
    {
        private readonly List<(JsonObject op, Action<JsonNode> apply)> _pending = new();

        protected ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl ?? throw new ArgumentNullException(nameof(webFullUrl));
        }

        public string Url { get; }
        public ICredentials Credentials { get; set; }
        /// <summary>
        /// Only stored in this stub and read by nothing here. In CSOM, FormsAuthentication makes
        /// the context sign in through forms before it sends its requests.
        /// </summary>
        public ClientAuthenticationMode AuthenticationMode { get; set; }
        public int RequestTimeout { get; set; } = 180000;
        public bool DisableReturnValueCache { get; set; }
        /// <summary>
        /// Nothing in this stub reads this flag or fetches a form digest. With the flag on, CSOM
        /// fetches a digest and sends it in the X-RequestDigest header.
        /// </summary>
        public bool FormDigestHandlingEnabled { get; set; } = true;
        public Version ServerVersion { get; private set; }
        public WebRequestExecutorFactory WebRequestExecutorFactory { get; set; } = new DefaultWebRequestExecutorFactory();
        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        protected virtual void OnExecutingWebRequest(WebRequestEventArgs args) => ExecutingWebRequest?.Invoke(this, args);

        /// <summary>Hands the context's credentials to a request (SharePoint Online credentials as a plain user and password).</summary>
        public static void SetupRequestCredential(ClientRuntimeContext context, HttpWebRequest request)
        {
            if (context.Credentials is SharePointOnlineCredentials online)
                request.Credentials = online.GetCredential(request.RequestUri, "Basic");
            else if (context.Credentials != null)
                request.Credentials = context.Credentials;
        }

        internal int Enqueue(JsonObject op, Action<JsonNode> apply)
        {
            _pending.Add((op, apply));
            return _pending.Count - 1;
        }

        public string TraceCorrelationId { get; set; }

        /// <summary>Sends what was queued since the last call and fills the loaded objects and results.</summary>
        public virtual void ExecuteQuery()
        {
            if (_pending.Count == 0 && ServerVersion != null) return;
            // What was queued stays queued until the server has answered, so a caller may send it again after a failure.
            Send(_pending.ToList());
        }

        /// <summary>Sends a request that failed again (its WebException carries it as Data["ClientRequest"]).</summary>
        public void RetryQuery(ClientRequest request) => Send(request.Operations);

        private void Send(List<(JsonObject op, Action<JsonNode> apply)> batch)
        {
            try
            {
                SendBatch(batch);
            }
            catch (WebException e)
            {
                e.Data["ClientRequest"] = new ClientRequestWrapper(new ClientRequest(batch));
                throw;
            }
        }

        private void SendBatch(List<(JsonObject op, Action<JsonNode> apply)> batch)
        {

            var ops = new JsonArray();
            foreach (var (op, _) in batch) ops.Add(op);
            var body = Encoding.UTF8.GetBytes(new JsonObject { ["ops"] = ops }.ToJsonString());

            using var executor = WebRequestExecutorFactory.CreateWebRequestExecutor(this, Url.TrimEnd('/') + "/_vti_bin/client.svc/ProcessQuery");
            executor.RequestContentType = "application/json";
            OnExecutingWebRequest(new WebRequestEventArgs(executor));
            using (var request_stream = executor.GetRequestStream())
            {
                request_stream.Write(body, 0, body.Length);
            }
            executor.Execute();
            _pending.RemoveAll(pending => batch.Contains(pending));

            JsonNode answer;
            using (var reader = new StreamReader(executor.GetResponseStream(), Encoding.UTF8))
            {
                answer = JsonNode.Parse(reader.ReadToEnd());
            }

            if (answer?["version"] is JsonNode version) ServerVersion = Version.Parse(version.GetValue<string>());
            var results = answer?["results"] as JsonArray ?? new JsonArray();
            for (var i = 0; i < results.Count && i < batch.Count; i++)
            {
                batch[i].apply?.Invoke(results[i]);
            }

            if (answer?["error"] is JsonObject error)
            {
                throw new ServerException(error["message"]?.GetValue<string>(), error["type"]?.GetValue<string>());
            }
        }

        public Task ExecuteQueryAsync() => Task.Run(ExecuteQuery);

        /// <summary>
        /// The retrievals are ignored in this stub: the queued load takes every property the server
        /// sends. CSOM asks the server only for the listed properties.
        /// </summary>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            ArgumentNullException.ThrowIfNull(clientObject);
            clientObject.QueueLoad();
        }

        /// <summary>
        /// Only the collection at the query's root is loaded. Where, OrderBy, Take and the like run
        /// on the client over all of its items once the batch returns. CSOM sends them to the
        /// server, which returns only the matching items.
        /// </summary>
        public IEnumerable<T> LoadQuery<T>(IQueryable<T> clientObjects) where T : ClientObject
        {
            var root = ClientQueryEvaluator.FindRoot(clientObjects.Expression);
            root.QueueLoad();
            return new ClientQueryResult<T>(clientObjects.Expression, root);
        }

        public IEnumerable<T> LoadQuery<T>(ClientObjectCollection<T> clientObjects) where T : ClientObject
            => LoadQuery((IQueryable<T>)clientObjects);

        public T CastTo<T>(ClientObject obj) where T : ClientObject
        {
            var cast = (T)Activator.CreateInstance(typeof(T), this, obj.Path);
            cast.CopyFrom(obj);
            return cast;
        }

        public virtual void Dispose() { }
    }

    public class ClientContext : ClientRuntimeContext
    {
        private Web _web;
        private Site _site;

        public ClientContext(string webFullUrl) : base(webFullUrl) { }
        public ClientContext(Uri webFullUrl) : base(webFullUrl?.AbsoluteUri) { }

        public Web Web => _web ??= new Web(this, new JsonArray());
        public Site Site => _site ??= new Site(this, Step("Site"));

        internal static JsonArray Step(string nav) => new JsonArray(new JsonObject { ["nav"] = nav });
    }

    /// <summary>
    /// An object of the server, found by its path (a list of navigation and method steps from the web).
    /// </summary>
    public class ClientObject
    {
        private readonly Dictionary<string, ClientObject> _children = new();

        public ClientObject(ClientRuntimeContext context, JsonArray path)
        {
            Context = context;
            Path = path ?? new JsonArray();
        }

        public ClientRuntimeContext Context { get; }
        internal JsonArray Path { get; set; }
        internal JsonObject Properties { get; private set; } = new();
        public object Tag { get; set; }
        public bool? ServerObjectIsNull { get; private set; }

        internal virtual void QueueLoad()
        {
            Context.Enqueue(new JsonObject { ["op"] = "load", ["path"] = Path.DeepClone() }, Apply);
        }

        /// <summary>Fills the object from the server's answer; embedded objects fill the children of the same name.</summary>
        internal virtual void Apply(JsonNode result)
        {
            if (result is not JsonObject obj)
            {
                ServerObjectIsNull = result == null;
                return;
            }

            ServerObjectIsNull = false;
            if (obj["_path"] is JsonArray path) Path = (JsonArray)path.DeepClone();
            foreach (var (key, value) in obj)
            {
                if (key == "_path") continue;
                Properties[key] = value?.DeepClone();
                if (_children.TryGetValue(key, out var child) && value != null) child.Apply(value);
            }
        }

        internal void CopyFrom(ClientObject other)
        {
            Properties = (JsonObject)other.Properties.DeepClone();
            ServerObjectIsNull = other.ServerObjectIsNull;
        }

        internal JsonArray ChildPath(JsonObject step)
        {
            var path = (JsonArray)Path.DeepClone();
            path.Add(step);
            return path;
        }

        /// <summary>A navigation property: the same object each time, filled from what the server embedded.</summary>
        protected internal T Child<T>(string name) where T : ClientObject
        {
            if (!_children.TryGetValue(name, out var child))
            {
                child = (T)Activator.CreateInstance(typeof(T), Context, ChildPath(new JsonObject { ["nav"] = name }));
                if (Properties[name] is JsonObject embedded) child.Apply(embedded);
                _children[name] = child;
            }
            return (T)child;
        }

        /// <summary>Queues a method of this object on the server; the object it answers is filled when the batch returns.</summary>
        protected internal T InvokeObject<T>(string name, params object[] args) where T : ClientObject
        {
            var result = (T)Activator.CreateInstance(typeof(T), Context, (JsonArray)null);
            var index = Context.Enqueue(InvokeOp(name, args), result.Apply);
            result.Path = new JsonArray(new JsonObject { ["ref"] = index });
            return result;
        }

        /// <summary>An object reached by a method step, loaded only when asked for.</summary>
        protected internal T PathObject<T>(string name, params object[] args) where T : ClientObject
            => (T)Activator.CreateInstance(typeof(T), Context, ChildPath(new JsonObject { ["call"] = name, ["args"] = Args(args) }));

        protected internal ClientResult<TValue> InvokeValue<TValue>(string name, params object[] args)
        {
            var result = new ClientResult<TValue>();
            Context.Enqueue(InvokeOp(name, args), node => result.Value = Convert<TValue>(node));
            return result;
        }

        /// <summary>Queues a method whose answer is read by the caller's own parser when the batch returns.</summary>
        internal ClientResult<TValue> InvokeParsed<TValue>(string name, Func<JsonNode, TValue> parse, params object[] args)
        {
            var result = new ClientResult<TValue>();
            Context.Enqueue(InvokeOp(name, args), node => result.Value = parse(node));
            return result;
        }

        protected internal void InvokeMethod(string name, params object[] args)
        {
            Context.Enqueue(InvokeOp(name, args), null);
        }

        private JsonObject InvokeOp(string name, object[] args)
            => new JsonObject { ["op"] = "invoke", ["path"] = Path.DeepClone(), ["name"] = name, ["args"] = Args(args) };

        internal static JsonArray Args(object[] args)
        {
            var array = new JsonArray();
            foreach (var arg in args) array.Add(ToNode(arg));
            return array;
        }

        internal static JsonNode ToNode(object value)
        {
            switch (value)
            {
                case null: return null;
                case JsonNode node: return node.DeepClone();
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case int i: return JsonValue.Create(i);
                case long l: return JsonValue.Create(l);
                case double d: return JsonValue.Create(d);
                case Guid g: return JsonValue.Create(g.ToString());
                case DateTime dt: return JsonValue.Create(dt.ToString("o"));
                case Enum e: return JsonValue.Create(e.ToString());
                case byte[] bytes: return JsonValue.Create(System.Convert.ToBase64String(bytes));
                case Stream stream:
                    {
                        using var copy = new MemoryStream();
                        stream.CopyTo(copy);
                        return JsonValue.Create(System.Convert.ToBase64String(copy.ToArray()));
                    }
                case ContentTypeId id: return JsonValue.Create(id.StringValue);
                case ClientObject obj: return new JsonObject { ["path"] = obj.Path.DeepClone() };
                case IDictionary<string, object> dict:
                    {
                        var o = new JsonObject();
                        foreach (var (k, v) in dict) o[k] = ToNode(v);
                        return o;
                    }
                case IEnumerable items:
                    {
                        var a = new JsonArray();
                        foreach (var item in items) a.Add(ToNode(item));
                        return a;
                    }
                default: return JsonValue.Create(value.ToString());
            }
        }

        internal static T Convert<T>(JsonNode node)
        {
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (node == null) return default;
            if (type == typeof(string)) return (T)(object)(node is JsonValue ? node.ToString() : node.ToJsonString());
            if (type == typeof(Guid)) return (T)(object)Guid.Parse(node.GetValue<string>());
            if (type == typeof(bool)) return (T)(object)node.GetValue<bool>();
            if (type == typeof(int)) return (T)(object)node.GetValue<int>();
            if (type == typeof(long)) return (T)(object)node.GetValue<long>();
            if (type == typeof(DateTime)) return (T)(object)DateTime.Parse(node.GetValue<string>());
            if (type == typeof(Stream)) return (T)(object)new MemoryStream(System.Convert.FromBase64String(node.GetValue<string>()));
            if (type.IsEnum) return (T)Enum.Parse(type, node.ToString());
            if (type == typeof(ContentTypeId)) return (T)(object)new ContentTypeId(node.GetValue<string>());
            return (T)(object)node.ToString();
        }

        protected T Get<T>(string name)
        {
            if (!Properties.ContainsKey(name)) throw new PropertyOrFieldNotInitializedException(name);
            return Convert<T>(Properties[name]);
        }

        protected void Set(string name, object value) => Properties[name] = ToNode(value);

        public bool IsPropertyAvailable(string propertyName) => Properties.ContainsKey(propertyName);
        public bool IsObjectPropertyInstantiated(string propertyName) => Properties.ContainsKey(propertyName) || _children.ContainsKey(propertyName);

        /// <summary>
        /// Does nothing in this stub. In CSOM it has the object's data retrieved and loaded again.
        /// </summary>
        public virtual void RefreshLoad() { }
    }

    public class ClientObjectCollection : ClientObject
    {
        public ClientObjectCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
    }

    /// <summary>A collection of the server: loaded as a whole; queries over it run on what was loaded.</summary>
    public class ClientObjectCollection<T> : ClientObjectCollection, IQueryable<T> where T : ClientObject
    {
        private readonly List<T> _items = new();

        public ClientObjectCollection(ClientRuntimeContext context, JsonArray path) : base(context, path)
        {
            Expression = Expression.Constant(this);
        }

        internal IReadOnlyList<T> Items => _items;
        public int Count => _items.Count;
        public T this[int index] => _items[index];
        public bool AreItemsAvailable { get; private set; }

        internal override void Apply(JsonNode result)
        {
            base.Apply(result);
            if (result?["items"] is not JsonArray items) return;
            _items.Clear();
            foreach (var item in items)
            {
                var obj = (T)Activator.CreateInstance(typeof(T), Context, (JsonArray)null);
                obj.Apply(item);
                _items.Add(obj);
            }
            AreItemsAvailable = true;
        }

        protected T AddLocal(T item)
        {
            _items.Add(item);
            return item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            if (!AreItemsAvailable) throw new CollectionNotInitializedException();
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public Type ElementType => typeof(T);
        public Expression Expression { get; }
        public IQueryProvider Provider => new ClientQueryProvider();
    }

    public class CollectionNotInitializedException : InvalidOperationException
    {
        public CollectionNotInitializedException()
            : base("The collection has not been initialized. It has not been requested or the request has not been executed.") { }
    }

    internal sealed class ClientQueryProvider : IQueryProvider
    {
        public IQueryable CreateQuery(Expression expression)
            => (IQueryable)Activator.CreateInstance(typeof(ClientQuery<>).MakeGenericType(expression.Type.GetGenericArguments()[0]), expression);

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new ClientQuery<TElement>(expression);

        public object Execute(Expression expression) => ClientQueryEvaluator.Evaluate(expression);
        public TResult Execute<TResult>(Expression expression) => (TResult)ClientQueryEvaluator.Evaluate(expression);
    }

    internal sealed class ClientQuery<T> : IQueryable<T>
    {
        public ClientQuery(Expression expression) { Expression = expression; }
        public Type ElementType => typeof(T);
        public Expression Expression { get; }
        public IQueryProvider Provider => new ClientQueryProvider();
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)ClientQueryEvaluator.Evaluate(Expression)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>What LoadQuery answers: the query run over the collection's items once the batch has returned.</summary>
    internal sealed class ClientQueryResult<T> : IEnumerable<T>
    {
        private readonly Expression _expression;
        private readonly ClientObject _root;

        public ClientQueryResult(Expression expression, ClientObject root)
        {
            _expression = expression;
            _root = root;
        }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)ClientQueryEvaluator.Evaluate(_expression)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Runs a query expression over the loaded items of its collection (Include steps only choose what to load).</summary>
    internal static class ClientQueryEvaluator
    {
        public static ClientObject FindRoot(Expression expression)
        {
            switch (expression)
            {
                case ConstantExpression constant when constant.Value is ClientObject obj: return obj;
                case MethodCallExpression call: return FindRoot(call.Arguments[0]);
                default: throw new NotSupportedException("The query has no client object collection at its root.");
            }
        }

        public static object Evaluate(Expression expression)
        {
            var rewritten = new Rewriter().Visit(expression);
            return Expression.Lambda(rewritten).Compile().DynamicInvoke();
        }

        private sealed class Rewriter : ExpressionVisitor
        {
            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                if (node.Method.DeclaringType == typeof(ClientObjectQueryableExtension)) return Visit(node.Arguments[0]);
                if (node.Method.DeclaringType == typeof(Queryable))
                {
                    var args = node.Arguments.Select(a => Visit(a) is var v && v is UnaryExpression { NodeType: ExpressionType.Quote } q ? q.Operand : v).ToArray();
                    var method = typeof(Enumerable).GetMethods().First(m => m.Name == node.Method.Name
                        && m.GetParameters().Length == args.Length
                        && m.IsGenericMethodDefinition == node.Method.IsGenericMethod
                        && m.GetGenericArguments().Length == node.Method.GetGenericArguments().Length
                        && ParametersMatch(m, node.Method));
                    if (method.IsGenericMethodDefinition) method = method.MakeGenericMethod(node.Method.GetGenericArguments());
                    return Expression.Call(method, args);
                }
                return base.VisitMethodCall(node);
            }

            private static bool ParametersMatch(System.Reflection.MethodInfo enumerable, System.Reflection.MethodInfo queryable)
            {
                var e = enumerable.GetParameters();
                var q = queryable.GetParameters();
                for (var i = 1; i < e.Length; i++)
                {
                    var qt = q[i].ParameterType;
                    if (qt.IsGenericType && qt.GetGenericTypeDefinition() == typeof(Expression<>)) qt = qt.GetGenericArguments()[0];
                    var et = e[i].ParameterType;
                    if (qt.IsGenericType != et.IsGenericType) return false;
                    if (qt.IsGenericType && qt.GetGenericTypeDefinition() != et.GetGenericTypeDefinition()) return false;
                }
                return true;
            }

            protected override Expression VisitConstant(ConstantExpression node)
            {
                for (var type = node.Value?.GetType(); type != null; type = type.BaseType)
                {
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ClientObjectCollection<>))
                        return Items((ClientObject)node.Value, type.GetGenericArguments()[0]);
                }
                return node;
            }

            private static Expression Items(ClientObject collection, Type element)
            {
                var enumerable = typeof(Enumerable).GetMethod(nameof(Enumerable.Cast))!.MakeGenericMethod(element)
                    .Invoke(null, new object[] { (IEnumerable)collection });
                return Expression.Constant(enumerable, typeof(IEnumerable<>).MakeGenericType(element));
            }
        }
    }

    public static class ClientObjectQueryableExtension
    {
        /// <summary>
        /// In this stub Include changes nothing that is loaded: the Rewriter drops the call before
        /// the query runs, and the load takes every property anyway. In CSOM it names the
        /// properties the server returns for each item.
        /// </summary>
        public static IQueryable<T> Include<T>(this IQueryable<T> clientObjects, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
            => clientObjects.Provider.CreateQuery<T>(Expression.Call(
                typeof(ClientObjectQueryableExtension).GetMethod(nameof(Include))!.MakeGenericMethod(typeof(T)),
                clientObjects.Expression, Expression.Constant(retrievals)));

        public static IQueryable<T> IncludeWithDefaultProperties<T>(this IQueryable<T> clientObjects, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
            => clientObjects.Provider.CreateQuery<T>(Expression.Call(
                typeof(ClientObjectQueryableExtension).GetMethod(nameof(IncludeWithDefaultProperties))!.MakeGenericMethod(typeof(T)),
                clientObjects.Expression, Expression.Constant(retrievals)));
    }
}
