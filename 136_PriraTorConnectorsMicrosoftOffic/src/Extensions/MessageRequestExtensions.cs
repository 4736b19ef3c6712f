/*
 * Builds Graph message-list requests by layering query options onto an existing request:
 * expansion, $filter clauses from a search expression or an attachment flag, $count, $top, $skip
 * and receivedDateTime ordering. Most With methods come in pairs for user-mailbox and mail-folder
 * collection requests and share a private helper that copies the current query options, adds to
 * them and, for filters, passes them through MergeFilterOptions. The helpers do not change the
 * request's options in place. The public method wraps the result in a new request built from the
 * same URL and client, so callers must chain on the returned value. Order matters when chaining,
 * since each step reads the options left by the step before it.
 */
using Microsoft.Graph;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Extensions;

public static class MessageRequestExtensions
{
    /// <summary>
    /// All three overloads apply the same expand list from
    /// OutlookConstants.MESSAGES_ENUMERATE_EXPAND.
    /// </summary>
    public static IMessageRequest WithExpandedMessageMetadata(this IMessageRequest emails_request)
    {
        return emails_request.Expand(OutlookConstants.MESSAGES_ENUMERATE_EXPAND);
    }

    public static IUserMessagesCollectionRequest WithExpandedMessageMetadata(this IUserMessagesCollectionRequest emails_request)
    {
        return emails_request.Expand(OutlookConstants.MESSAGES_ENUMERATE_EXPAND);
    }

    public static IMailFolderMessagesCollectionRequest WithExpandedMessageMetadata(this IMailFolderMessagesCollectionRequest emails_request)
    {
        return emails_request.Expand(OutlookConstants.MESSAGES_ENUMERATE_EXPAND);
    }

    /// <summary>
    /// Turns each direct SearchStatement of the expression into an OData clause; other entries in
    /// the expression are ignored by OfType, and a comparison type not listed in the switch adds
    /// nothing. A null expression returns the request's existing options untouched and sets no
    /// header.
    /// </summary>
    private static IEnumerable<QueryOption> EmailExclusionFilter(IBaseRequest emails_request, SearchExpression? filter_expression)
    {
        if (filter_expression != null)
        {
            var filters = new List<string>();
            foreach (var search_statement in filter_expression.OfType<SearchStatement>())
            {
                switch (search_statement.Comparison)
                {
                    case SearchOperatorTypes.Contains:
                        // The value is quoted and escaped, while the field name is inserted
                        // verbatim. For example, Field "subject" with Value "report" gives
                        // contains(subject,'report'), and NotContains gives not
                        // contains(subject,'report').
                        filters.Add($"contains({search_statement.Field},'{ODataUtil.EscapeSingleQuotes(search_statement.Value)}')");
                        break;
                    case SearchOperatorTypes.NotContains:
                        filters.Add($"not contains({search_statement.Field},'{ODataUtil.EscapeSingleQuotes(search_statement.Value)}')");
                        break;
                    case SearchOperatorTypes.StartsWith:
                        filters.Add($"startsWith({search_statement.Field},'{ODataUtil.EscapeSingleQuotes(search_statement.Value)}')");
                        break;
                    case SearchOperatorTypes.NotStartsWith:
                        filters.Add($"not startsWith({search_statement.Field},'{ODataUtil.EscapeSingleQuotes(search_statement.Value)}')");
                        break;
                    case SearchOperatorTypes.EndsWith:
                        filters.Add($"endsWith({search_statement.Field},'{ODataUtil.EscapeSingleQuotes(search_statement.Value)}')");
                        break;
                    case SearchOperatorTypes.NotEndsWith:
                        filters.Add($"not endsWith({search_statement.Field},'{ODataUtil.EscapeSingleQuotes(search_statement.Value)}')");
                        break;
                    case SearchOperatorTypes.Equals:
                        filters.Add($"{search_statement.Field} eq '{ODataUtil.EscapeSingleQuotes(search_statement.Value)}'");
                        break;
                    case SearchOperatorTypes.NotEquals:
                        filters.Add($"{search_statement.Field} ne '{ODataUtil.EscapeSingleQuotes(search_statement.Value)}'");
                        break;
                    case SearchOperatorTypes.LessThan:
                        filters.Add($"{search_statement.Field} lt '{ODataUtil.EscapeSingleQuotes(search_statement.Value)}'");
                        break;
                    case SearchOperatorTypes.LessThanOrEquals:
                        filters.Add($"{search_statement.Field} le '{ODataUtil.EscapeSingleQuotes(search_statement.Value)}'");
                        break;
                    case SearchOperatorTypes.GreaterThan:
                        filters.Add($"{search_statement.Field} gt '{ODataUtil.EscapeSingleQuotes(search_statement.Value)}'");
                        break;
                    case SearchOperatorTypes.GreaterThanOrEquals:
                        filters.Add($"{search_statement.Field} ge '{ODataUtil.EscapeSingleQuotes(search_statement.Value)}'");
                        break;
                }
            }
            // if the filter is empty, bypass any extra filters
            // copy what is allready there
            var filter_query_list = emails_request.QueryOptions?.ToList() ?? [];
            // concat filters
            // filter search level
            if (filter_expression is AndSearchExpression)
            {
                // An AndSearchExpression joins the clauses with " and " and an OrSearchExpression
                // with " or "; two Or statements on subject and from become one $filter of both
                // clauses joined by " or ". If no statement produced a clause, no $filter is
                // added.
                if (filters.Any()) filter_query_list.Add(new QueryOption("$filter", ODataUtil.CombineFilters(" and ", filters)));
            }
            else
            if (filter_expression is OrSearchExpression)
            {
                if (filters.Any()) filter_query_list.Add(new QueryOption("$filter", ODataUtil.CombineFilters(" or ", filters)));
            }
            else
            {
                // Any other expression type is combined with " and ".
                if (filters.Any()) filter_query_list.Add(new QueryOption("$filter", ODataUtil.CombineFilters(" and ", filters))); // default
            }
            // return
            emails_request.Header("ConsistencyLevel", "eventual");
            // The ConsistencyLevel header is set on the incoming request before the callers read
            // its Headers, which is how it reaches the rebuilt request; it is set even when no
            // clause was produced.
            return filter_query_list.MergeFilterOptions();
        }
        return emails_request.QueryOptions;
    }

    /// <summary>
    /// Builds a new user-messages request whose options are the computed filter options followed by
    /// the original headers.
    /// </summary>
    public static IUserMessagesCollectionRequest WithEmailExclusionFilter(this IUserMessagesCollectionRequest emails_request, SearchExpression? filter_expression)
    {
        var query_options = EmailExclusionFilter(emails_request, filter_expression);
        // A new request is built from the URL, the client, the computed options and the headers,
        // and the caller must use the returned one.
        return new UserMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options.Concat<Option>(emails_request.Headers));
    }

    public static IMailFolderMessagesCollectionRequest WithEmailExclusionFilter(this IMailFolderMessagesCollectionRequest emails_request, SearchExpression? filter_expression)
    {
        var query_options = EmailExclusionFilter(emails_request, filter_expression);
        return new MailFolderMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options.Concat<Option>(emails_request.Headers));
    }

    /// <summary>
    /// Copies the existing options and appends $count=true; QueryOptions is used without a null
    /// check here.
    /// </summary>
    private static IEnumerable<QueryOption> EmailCountFlag(IBaseRequest emails_request)
    {
        var filter_query_list = emails_request.QueryOptions.ToList();
        filter_query_list.Add(new QueryOption("$count", "true"));
        return filter_query_list;
    }

    /// <summary>
    /// The count flag is carried on a rebuilt request together with the original headers.
    /// </summary>
    public static IUserMessagesCollectionRequest WithMessageCountFlag(this IUserMessagesCollectionRequest emails_request)
    {
        var query_options = EmailCountFlag(emails_request);
        return new UserMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options.Concat<Option>(emails_request.Headers));
    }

    public static IMailFolderMessagesCollectionRequest WithMessageCountFlag(this IMailFolderMessagesCollectionRequest emails_request)
    {
        var query_options = EmailCountFlag(emails_request);
        return new MailFolderMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options.Concat<Option>(emails_request.Headers));
    }

    /// <summary>
    /// Adds a hasAttachments clause only for HasAttachments or NoAttachments; any other filter
    /// value leaves the options unchanged apart from merging.
    /// </summary>
    private static IList<QueryOption> EmailAttachmentsFilter(IBaseRequest emails_request, EmailSearchFilter search_result_filter)
    {
        var filter_query_list = emails_request.QueryOptions.ToList();
        switch (search_result_filter)
        {
            case EmailSearchFilter.HasAttachments:
                filter_query_list.Add(new QueryOption("$filter", "hasAttachments eq true"));
                break;
            case EmailSearchFilter.NoAttachments:
                filter_query_list.Add(new QueryOption("$filter", "hasAttachments eq false"));
                break;
        }
        return filter_query_list.MergeFilterOptions();
    }

    public static IUserMessagesCollectionRequest WithAttachmentsFilter(this IUserMessagesCollectionRequest emails_request, EmailSearchFilter search_result_filter)
    {
        var query_options = EmailAttachmentsFilter(emails_request, search_result_filter);
        // The rebuilt request is given only the query options, not emails_request.Headers, unlike
        // the other With methods.
        return new UserMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options);
    }

    public static IMailFolderMessagesCollectionRequest WithAttachmentsFilter(this IMailFolderMessagesCollectionRequest emails_request, EmailSearchFilter search_result_filter)
    {
        var query_options = EmailAttachmentsFilter(emails_request, search_result_filter);
        return new MailFolderMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options);
    }

    /// <summary>
    /// A positive count becomes $top; zero or a negative value leaves the request unlimited and
    /// logs nothing.
    /// </summary>
    public static IUserMessagesCollectionRequest WithEmailLimitFilter(this IUserMessagesCollectionRequest emails_request, ILogger logger, int download_count)
    {
        if (download_count > 0)
        {
            logger.LogInformation($"Restricting query to {download_count} emails");
            return emails_request.Top(download_count);
        }
        return emails_request;
    }

    public static IMailFolderMessagesCollectionRequest WithEmailLimitFilter(this IMailFolderMessagesCollectionRequest emails_request, ILogger logger, int download_count)
    {
        if (download_count > 0)
        {
            logger.LogInformation($"Restricting query to {download_count} emails");
            return emails_request.Top(download_count);
        }
        return emails_request;
    }

    /// <summary>
    /// Skip is only called for a positive count, and the original request object is returned.
    /// </summary>
    public static IUserMessagesCollectionRequest SkipEmails(this IUserMessagesCollectionRequest emails_request, int skip_count)
    {
        if (skip_count > 0)
        {
            emails_request.Skip(skip_count);
        }
        return emails_request;
    }

    public static IMailFolderMessagesCollectionRequest SkipEmails(this IMailFolderMessagesCollectionRequest emails_request, int skip_count)
    {
        if (skip_count > 0)
        {
            emails_request.Skip(skip_count);
        }
        return emails_request;
    }

    /// <summary>
    /// Changes the options only when a $filter is already present. It then puts a receivedDateTime
    /// gt 1900-01-01 clause at the front and merges it with the existing filter, so the ordering
    /// field appears in the filter; with no filter or null options, the options are returned as
    /// they are, or an empty list.
    /// </summary>
    private static IEnumerable<QueryOption> EnsureReceivedDateTimeIncludedInFilterForOrdering(IBaseRequest emails_request)
    {
        // ensure filter is present to allow ordering
        if (emails_request.QueryOptions == null || !emails_request.QueryOptions.Any(x => x.IsFilter()))
        {
            return emails_request.QueryOptions ?? [];
        }
        var filter_query_list = emails_request.QueryOptions.ToList();
        // Inserted at index 0 so the receivedDateTime clause leads the merged filter.
        filter_query_list.Insert(0, new QueryOption("$filter", $"receivedDateTime gt 1900-01-01T00:00:00Z"));
        return filter_query_list.MergeFilterOptions();
    }

    public static IUserMessagesCollectionRequest WithOrderByFilter(this IUserMessagesCollectionRequest emails_request, bool download_newest_emails_first)
    {
        // ordering cannot be done server side with messages + filter (https://stackoverflow.com/questions/54520374/odata-use-orderby-when-query-has-filter-applied)
        // we could do it client side but we don't have that info
        // However, ordering a second time is basically a no-op
        var query_options = EnsureReceivedDateTimeIncludedInFilterForOrdering(emails_request);
        var emails_request_subset = new UserMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options.Concat<Option>(emails_request.Headers));
        // true orders by receivedDateTime descending (newest first) and false orders it ascending.
        return emails_request_subset.OrderBy(download_newest_emails_first ? "receivedDateTime desc" : "receivedDateTime asc");
    }

    /// <summary>
    /// Same as the user-messages overload, built on a mail-folder request with the original
    /// headers.
    /// </summary>
    public static IMailFolderMessagesCollectionRequest WithOrderByFilter(this IMailFolderMessagesCollectionRequest emails_request, bool download_newest_emails_first)
    {
        // ordering cannot be done server side with messages + filter (https://stackoverflow.com/questions/54520374/odata-use-orderby-when-query-has-filter-applied)
        // we could do it client side but we don't have that info
        // However, ordering a second time is basically a no-op
        var query_options = EnsureReceivedDateTimeIncludedInFilterForOrdering(emails_request);
        var emails_request_subset = new MailFolderMessagesCollectionRequest(emails_request.RequestUrl, emails_request.Client, query_options.Concat<Option>(emails_request.Headers));
        return emails_request_subset.OrderBy(download_newest_emails_first ? "receivedDateTime desc" : "receivedDateTime asc");
    }
}
