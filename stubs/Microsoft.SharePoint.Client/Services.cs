// Stand-in for the SharePoint client object model (CSOM): taxonomy (managed metadata), workflow associations and
// services, the people picker, keyword (KQL) search and retention labels, with only the members the SharePoint
// connectors call. Each goes to the server
// through the same queued batch as the site objects.
using System.Text.Json.Nodes;
using Microsoft.SharePoint.Client;

namespace Microsoft.SharePoint.Client.Taxonomy
{
    public enum StringMatchOption { StartsWith = 0, ExactMatch = 1 }

    public class TaxonomySession : ClientObject
    {
        public TaxonomySession(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public static TaxonomySession GetTaxonomySession(ClientRuntimeContext context)
            => new TaxonomySession(context, ClientContext.Step("TaxonomySession"));

        public TermStoreCollection TermStores => Child<TermStoreCollection>("TermStores");
    }

    public class TermStore : ClientObject
    {
        public TermStore(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Guid Id => Get<Guid>("Id");
        public string Name => Get<string>("Name");
        public TermSet GetTermSet(Guid termSetId) => PathObject<TermSet>(nameof(GetTermSet), termSetId);
    }

    public class TermStoreCollection : ClientObjectCollection<TermStore>
    {
        public TermStoreCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public TermStore GetById(Guid id) => PathObject<TermStore>(nameof(GetById), id);
    }

    public class LabelMatchInformation : ClientObject
    {
        public LabelMatchInformation(ClientRuntimeContext context) : base(context, null) { }
        public string TermLabel { get; set; }
        public bool DefaultLabelOnly { get; set; }
        public StringMatchOption StringMatchOption { get; set; }
        public int ResultCollectionSize { get; set; }
        public bool TrimUnavailable { get; set; }
        public int Lcid { get; set; }
        public bool TrimDeprecated { get; set; }
    }

    public class TermSet : ClientObject
    {
        public TermSet(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Guid Id => Get<Guid>("Id");
        public string Name => Get<string>("Name");
        public TermCollection Terms => Child<TermCollection>("Terms");
        public Term GetTerm(Guid termId) => PathObject<Term>(nameof(GetTerm), termId);

        public TermCollection GetTerms(LabelMatchInformation labelMatchInformation)
            => PathObject<TermCollection>(nameof(GetTerms), new JsonObject
            {
                ["TermLabel"] = labelMatchInformation.TermLabel,
                ["DefaultLabelOnly"] = labelMatchInformation.DefaultLabelOnly,
                ["StringMatchOption"] = labelMatchInformation.StringMatchOption.ToString(),
                ["ResultCollectionSize"] = labelMatchInformation.ResultCollectionSize,
                ["TrimUnavailable"] = labelMatchInformation.TrimUnavailable,
            });
    }

    public class Term : ClientObject
    {
        public Term(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Guid Id => Get<Guid>("Id");
        public string Name => Get<string>("Name");
        public string Description => Get<string>("Description");
        public string PathOfTerm => Get<string>("PathOfTerm");
        public bool IsDeprecated => Get<bool>("IsDeprecated");
        public bool IsAvailableForTagging => Get<bool>("IsAvailableForTagging");
        public LabelCollection Labels => Child<LabelCollection>("Labels");
        public TermCollection Terms => Child<TermCollection>("Terms");
    }

    public class TermCollection : ClientObjectCollection<Term>
    {
        public TermCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Term GetById(Guid id) => PathObject<Term>(nameof(GetById), id);
    }

    public class Label : ClientObject
    {
        public Label(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public string Value => Get<string>("Value");
        public bool IsDefaultForLanguage => Get<bool>("IsDefaultForLanguage");
        public int Language => Get<int>("Language");
    }

    public class LabelCollection : ClientObjectCollection<Label>
    {
        public LabelCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
    }

    public class TaxonomyField : Field
    {
        public TaxonomyField(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Guid SspId => Get<Guid>("SspId");
        public Guid TermSetId => Get<Guid>("TermSetId");
        public bool AllowMultipleValues => Get<bool>("AllowMultipleValues");

        /// <summary>Sets the item's value of this field to the term (label|id), sent with the item's next update.</summary>
        public void SetFieldValueByTerm(ListItem item, Term term, int lcid)
        {
            // The lcid argument is ignored in this stub, and the field gets a plain "Name|Id"
            // string; the real method picks the term's label for that language and writes a
            // taxonomy field value.
            item[InternalName] = $"{term.Name}|{term.Id}";
        }

        public void SetFieldValueByCollection(ListItem item, IEnumerable<Term> terms, int lcid)
        {
            // As with the single-term setter, lcid is ignored here, and the terms are joined with
            // ";" into one string instead of a taxonomy value collection.
            item[InternalName] = string.Join(";", terms.Select(term => $"{term.Name}|{term.Id}"));
        }
    }
}

namespace Microsoft.SharePoint.Client.Workflow
{
    public class WorkflowAssociation : ClientObject
    {
        public WorkflowAssociation(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Guid Id => Get<Guid>("Id");
        public Guid BaseId => Get<Guid>("BaseId");
        public string Name => Get<string>("Name");
        public string Description => Get<string>("Description");
        public bool Enabled => Get<bool>("Enabled");
        public bool AllowManual => Get<bool>("AllowManual");
        public string AssociationData => Get<string>("AssociationData");
    }

    public class WorkflowAssociationCollection : ClientObjectCollection<WorkflowAssociation>
    {
        public WorkflowAssociationCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
    }
}

namespace Microsoft.SharePoint.Client.WorkflowServices
{
    public class WorkflowServicesManager : ClientObject
    {
        /// <summary>
        /// The web argument is ignored, so every manager built here shares one root path, whereas
        /// the real constructor scopes the manager to the given web.
        /// </summary>
        public WorkflowServicesManager(ClientRuntimeContext context, Web web) : base(context, ClientContext.Step("WorkflowServicesManager")) { }
        public WorkflowServicesManager(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public WorkflowSubscriptionService GetWorkflowSubscriptionService() => PathObject<WorkflowSubscriptionService>(nameof(GetWorkflowSubscriptionService));
        public WorkflowInstanceService GetWorkflowInstanceService() => PathObject<WorkflowInstanceService>(nameof(GetWorkflowInstanceService));
    }

    public class WorkflowSubscriptionService : ClientObject
    {
        public WorkflowSubscriptionService(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public WorkflowSubscriptionCollection EnumerateSubscriptionsByList(Guid listId) => PathObject<WorkflowSubscriptionCollection>(nameof(EnumerateSubscriptionsByList), listId);
    }

    public class WorkflowSubscription : ClientObject
    {
        public WorkflowSubscription(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Guid Id => Get<Guid>("Id");
        public string Name => Get<string>("Name");
    }

    public class WorkflowSubscriptionCollection : ClientObjectCollection<WorkflowSubscription>
    {
        public WorkflowSubscriptionCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
    }

    public class WorkflowInstanceService : ClientObject
    {
        public WorkflowInstanceService(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public ClientResult<Guid> StartWorkflowOnListItem(WorkflowSubscription subscription, int itemId, IDictionary<string, object> payload)
            => InvokeValue<Guid>(nameof(StartWorkflowOnListItem), subscription.Id, itemId, payload);
    }
}

namespace Microsoft.SharePoint.Client.Utilities
{
    /// <summary>
    /// Unlike the real class, this stub has no members.
    /// </summary>
    public class Utility
    {
    }
}

namespace Microsoft.SharePoint.ApplicationPages.ClientPickerQuery
{
    public class ClientPeoplePickerQueryParameters
    {
        public Web Web { get; set; }
        public bool AllowEmailAddresses { get; set; }
        public bool AllowMultipleEntities { get; set; }
        public int MaximumEntitySuggestions { get; set; }
        public string QueryString { get; set; }
        public PrincipalSource PrincipalSource { get; set; }
        public PrincipalType PrincipalType { get; set; }
        public bool Required { get; set; }
    }

    public static class ClientPeoplePickerWebServiceInterface
    {
        /// <summary>Queues a people search; the result's Value is the JSON list of entities once the batch has run.</summary>
        public static ClientResult<string> ClientPeoplePickerSearchUser(ClientRuntimeContext context, ClientPeoplePickerQueryParameters queryParams)
        {
            var web = ((ClientContext)context).Web;
            // Only QueryString, MaximumEntitySuggestions and PrincipalType are sent; Web,
            // AllowEmailAddresses, AllowMultipleEntities, PrincipalSource and Required have no
            // effect here, unlike the real service.
            return web.InvokeValue<string>("ClientPeoplePickerSearchUser", new JsonObject
            {
                ["QueryString"] = queryParams.QueryString,
                ["MaximumEntitySuggestions"] = queryParams.MaximumEntitySuggestions,
                ["PrincipalType"] = queryParams.PrincipalType.ToString(),
            });
        }
    }
}

namespace Microsoft.SharePoint.Client.Search.Query
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>A keyword (KQL) search over the site: the query text, the row limit and the managed properties asked for.</summary>
    public class KeywordQuery
    {
        public KeywordQuery(ClientRuntimeContext context) { Context = context; }
        internal ClientRuntimeContext Context { get; }
        public string QueryText { get; set; }
        public int RowLimit { get; set; } = 50;
        public bool TrimDuplicates { get; set; }
        public StringCollection SelectProperties { get; } = new();
    }

    /// <summary>Queues a keyword query on the batch; its result tables are read once the batch has run.</summary>
    public class SearchExecutor
    {
        private readonly ClientRuntimeContext _context;

        public SearchExecutor(ClientRuntimeContext context) { _context = context; }

        public ClientResult<ResultTableCollection> ExecuteQuery(KeywordQuery query)
        {
            // TrimDuplicates is not sent, so unlike the real executor it has no effect on the
            // results.
            var raw = ((ClientContext)_context).Web.InvokeValue<string>("SearchQuery", new JsonObject
            {
                ["QueryText"] = query.QueryText,
                ["RowLimit"] = query.RowLimit,
                ["SelectProperties"] = new JsonArray(query.SelectProperties.Cast<string>().Select(p => (JsonNode)p).ToArray()),
            });
            return new ClientResult<ResultTableCollection> { Value = new ResultTableCollection(raw) };
        }
    }

    /// <summary>The result tables of a query (here the one table of relevant results).</summary>
    public class ResultTableCollection : IEnumerable<ResultTable>
    {
        private readonly ClientResult<string> _raw;
        private List<ResultTable> _tables;

        internal ResultTableCollection(ClientResult<string> raw) { _raw = raw; }

        private List<ResultTable> Tables => _tables ??= new List<ResultTable>
        {
            new ResultTable((JsonNode.Parse(_raw.Value ?? "[]") as JsonArray ?? new JsonArray())
                .Select(row => (IDictionary<string, object>)row!.AsObject().ToDictionary(p => p.Key, p => (object)p.Value?.ToString()))
                .ToList())
        };

        public ResultTable this[int index] => Tables[index];
        public int Count => Tables.Count;
        public IEnumerator<ResultTable> GetEnumerator() => Tables.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ResultTable
    {
        internal ResultTable(List<IDictionary<string, object>> rows) { ResultRows = rows; }
        public IEnumerable<IDictionary<string, object>> ResultRows { get; }
        public int RowCount => ResultRows.Count();
        /// <summary>
        /// TotalRows always equals the number of rows returned in this stub, whereas the real
        /// property counts every match, beyond the row limit.
        /// </summary>
        public int TotalRows => RowCount;
    }
}

namespace Microsoft.SharePoint.Client.CompliancePolicy
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>A retention label (compliance tag) that can be applied to the site's items.</summary>
    public class ComplianceTag
    {
        public string TagName { get; set; }
    }

    public static class SPPolicyStoreProxy
    {
        /// <summary>Queues the query for the retention labels available to the site; read once the batch has run.</summary>
        public static ClientResult<IList<ComplianceTag>> GetAvailableTagsForSite(ClientRuntimeContext context, string siteUrl)
            => ((ClientContext)context).Web.InvokeParsed<IList<ComplianceTag>>("GetAvailableTagsForSite",
                node => (node as JsonArray ?? new JsonArray()).Select(tag => new ComplianceTag { TagName = tag?["TagName"]?.ToString() }).ToList(),
                siteUrl);
    }
}
