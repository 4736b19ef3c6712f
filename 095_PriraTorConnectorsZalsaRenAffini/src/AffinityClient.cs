/*
 * Wraps a remote document and records service reached over HTTP with XML responses. Every public
 * call runs its work inside ClientCall, so failures come back as ClientResult values, except an
 * unauthorized ApiException, which is rethrown to the caller. Query values are encoded, escaped
 * and sorted by BuildUrlPath into a slash-separated path. Paged listings go through GetListAsync,
 * which requests page after page with one shared request object and merges the items.
 * GetQueryParams fills in a page size from MaxResults on that request before each page is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    /// <summary>
    /// Owns the XmlHttpClient it builds in the constructor and releases it in Dispose, so one
    /// instance should be disposed once its calls have finished.
    /// </summary>
    public class AffinityClient : IAffinityClient, IDisposable
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Applied to each query value before URL escaping in BuildUrlPath; it is not used on the
        /// identifiers of the Read methods.
        /// </summary>
        private readonly AffinitySpecialCharacterEncoder _encoder = new AffinitySpecialCharacterEncoder();
        /// <summary>
        /// Serves both as the HTTP client's timeout and as the base that RequestTimeoutCalculator
        /// scales for uploads.
        /// </summary>
        private static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromSeconds(100);
        private readonly XmlHttpClient _xmlHttpClient;
        /// <summary>
        /// Page size used when a paginated request has no positive FetchRows; zero or a negative
        /// value leaves FetchRows unset.
        /// </summary>
        public int MaxResults { get; }

        public AffinityClient(ILogger logger, ConnectionSettings connection_settings, int max_results = 200)
        {
            _logger = logger;
            _xmlHttpClient = new(new Uri(connection_settings.ServiceUrl, "TAffinity/"), logger, connection_settings.Username, connection_settings.Password, DEFAULT_TIMEOUT);
            MaxResults = max_results;
        }

        /// <summary>
        /// Maps an exception to a failed result. An ApiException with status 401 becomes
        /// Unauthorised. Any other ApiException becomes Error and is not logged. Any exception of
        /// another type is logged as a warning and then becomes Error.
        /// </summary>
        private ClientResult<TResult> ProcessException<TResult>(Exception ex)
        {
            if (ex is ApiException api_ex)
            {
                if (api_ex.StatusCode == HttpStatusCode.Unauthorized)
                    return ClientResult<TResult>.Unauthorised(ex.Message);
            }
            else
            {
                _logger.LogWarning(ex, ex.ToString());
            }
            return ClientResult<TResult>.Error(ex.Message);
        }

        /// <summary>
        /// Runs the given work and turns any exception into a result through ProcessException. The
        /// list methods nest one ClientCall inside another. The outer layer therefore only ever
        /// sees the unauthorized ApiException that the inner layer rethrows, and it rethrows that
        /// again.
        /// </summary>
        private async Task<ClientResult<TResult>> ClientCall<TResult>(ParamsAction<TResult> func)
        {
            try
            {
                return await func().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                ClientResult<TResult> result = ProcessException<TResult>(e);
                // Both checks are needed. Only an ApiException can yield Unauthorised, and this
                // path lets authentication failures reach the caller as exceptions instead of
                // being folded into an Error result.
                if (result.StatusCode == StatusCodes.Unauthorised && e is ApiException)
                {
                    throw e;
                }
                return result;
            }
        }

        /// <summary>
        /// Builds "path/k1=v1&amp;k2=v2" with keys in sorted order. Values that are null or empty
        /// are dropped unless include_empty_values is true. If nothing remains, the path comes back
        /// unchanged, with no trailing slash added.
        /// </summary>
        private string BuildUrlPath(string path, Dictionary<string, string> query_params, bool include_empty_values = false)
        {
            KeyValuePair<string, string>[] filtered_params = query_params
                .Where(kvp => include_empty_values || !string.IsNullOrEmpty(kvp.Value))
                .ToArray();

            if (filtered_params.Any())
            {
                // Sorting gives the same URL for the same parameters whatever the dictionary
                // order. For example, keys c (empty), b and a yield "Path/a=…&b=…", with c
                // dropped.
                IEnumerable<string> param_strings = filtered_params.OrderBy(kvp => kvp.Key)
                    .Select(kvp =>
                    {
                        string key = Uri.EscapeDataString(kvp.Key);
                        // A null value can only reach this point when include_empty_values is
                        // true. It is sent as an empty string.
                        string value = Uri.EscapeDataString(_encoder.Encode(kvp.Value ?? string.Empty));
                        return $"{key}={value}";
                    });
                // A trailing slash is trimmed from path before one is added, so "List/" and "List"
                // both become "List/a=…" and never "List//a=…".
                return $"{path.TrimEnd('/')}/{string.Join("&", param_strings)}";
            }

            return path;
        }

        /// <summary>
        /// Overload resolution picks this one only when the static type is not a
        /// BasePaginatedRequest. No default page size is applied here.
        /// </summary>
        private Dictionary<string, string> GetQueryParams(IRequest request)
        {
            return request.ToDictionary();
        }

        /// <summary>
        /// Changes the caller's request. When FetchRows is null, 0 or negative and MaxResults is
        /// 200, FetchRows becomes 200. The value then stays on the object for later pages and later
        /// calls. A null request yields no parameters at all.
        /// </summary>
        private Dictionary<string, string> GetQueryParams(BasePaginatedRequest request)
        {
            if (request == null)
            {
                return new();
            }

            if (request.FetchRows is null or <= 0)
            {
                if (MaxResults > 0)
                {
                    request.FetchRows = MaxResults;
                }
            }

            return request.ToDictionary();
        }

        /// <summary>
        /// Uploads the file at document_path as a raw octet-stream POST to CreateDocument. An error
        /// opening the file or sending it becomes an Error result through ClientCall.
        /// </summary>
        public Task<ClientResult<CreateDocumentResponse>> CreateDocumentAsync(
            CreateDocumentRequest request,
            string document_path)
        {
            return ClientCall<CreateDocumentResponse>(async () =>
            {
                Dictionary<string, string> queryParams = GetQueryParams(request ?? new CreateDocumentRequest());
            
                using FileStream fileStream = new(document_path, FileMode.Open, FileAccess.Read);
                // The timeout is derived from DEFAULT_TIMEOUT and the file size, so large uploads
                // are not held to the fixed 100 second limit.
                TimeSpan timeout = new RequestTimeoutCalculator(DEFAULT_TIMEOUT,
                    fileStream.Length).Calculate();
                // The content reads straight from fileStream, which the using declaration keeps
                // open until the awaited POST has finished.
                StreamContent content = new(fileStream);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                CreateDocumentResponse result = await _xmlHttpClient
                    .PostAsync<CreateDocumentResponse>(BuildUrlPath("CreateDocument", queryParams),
                        content, timeout).ConfigureAwait(false);
            
                // HTTP success alone is not enough here. The Response flag in the body decides
                // between Ok and an Error carrying the server's ErrorMessage.
                return (bool)result.Response
                    ? ClientResult.Ok(result)
                    : ClientResult<CreateDocumentResponse>.Error(result.ErrorMessage);
            });
        }

        /// <summary>
        /// Collects every page of a listing into one result by calling list_func with the same
        /// request object, advancing its Page each time. A failed page returns Error at once, and
        /// the items gathered so far are discarded.
        /// </summary>
        private Task<ClientResult<TResult>> GetListAsync<TRequest, TResult, TObject>(
            Func<TRequest, Task<ClientResult<TResult>>> list_func,
            TRequest request)
            where TRequest : BasePaginatedRequest, new()
            where TResult : IPaginatedList<TObject>, new()
            where TObject : new()
        {
            return ClientCall<TResult>(async () =>
            {
                request ??= new TRequest();
                // Page is reset to 1 on the caller's object, so any starting page they set is
                // overwritten. After the call, Page holds the last page fetched.
                request.Page = 1;

                bool complete = false;
                int? pageCount = null;
                int? recordCount = null;
                TResult result = new()
                {
                    Items = new()
                };

                while (!complete)
                {
                    ClientResult<TResult> request_result = await list_func(request).ConfigureAwait(false);
                    if (!request_result.Success)
                        return ClientResult<TResult>.Error(request_result.ErrorMessage);

                    // PageCount and RecordCount are read from the first response only. Later pages
                    // cannot change the loop limits.
                    pageCount ??= request_result.Value!.PageCount;
                    recordCount ??= request_result.Value!.RecordCount;

                    // An empty page ends the loop even if pageCount says more pages remain.
                    if (request_result.Value!.Items.Count > 0)
                    {
                        result.Items.AddRange(request_result.Value!.Items);
                    }
                    else
                    {
                        complete = true;
                    }

                    // If the first response had no PageCount, the lifted comparison with null is
                    // false, so only one page is fetched.
                    if (request.Page < pageCount)
                        request.Page = request.Page + 1;
                    else
                        complete = true;

                    // Stops early once enough items are gathered. With RecordCount 450 and pages
                    // of 200, page 1 gives 200 and continues, page 2 gives 400 and continues, and
                    // page 3 gives 450 and stops. A null recordCount makes this comparison false,
                    // so it never ends the loop.
                    if (!complete)
                        complete = result.Items.Count >= recordCount;
                }

                // Missing counts are reported as 0 and not null.
                result.PageCount = pageCount ?? 0;
                result.RecordCount = recordCount ?? 0;
                return ClientResult.Ok(result);
            });
        }

        public Task<ClientResult<PaginatedClientsList>> ListClientsAsync<TRequest>(TRequest request = null)
            where TRequest : BasePaginatedRequest, new()
        {
            return ClientCall<PaginatedClientsList>(async () =>
            {
                // Each page request goes through GetQueryParams, so the first page fills in
                // FetchRows from MaxResults and later pages reuse that value. TRequest is
                // constrained to BasePaginatedRequest, so the paginated overload is the one
                // chosen.
                return await GetListAsync<TRequest, PaginatedClientsList, Client>(
                    async (TRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request);
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedClientsList>(BuildUrlPath("ListClients", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        public Task<ClientResult<PaginatedDocumentProfilesList>> ListDocumentProfilesAsync<TRequest>(TRequest request = null)
            where TRequest : BasePaginatedRequest, new()
        {
            return ClientCall<PaginatedDocumentProfilesList>(async () =>
            {
                return await GetListAsync<TRequest, PaginatedDocumentProfilesList, DocumentProfile>(
                    async (TRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request);
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedDocumentProfilesList>(BuildUrlPath("ListDocumentProfile", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        public Task<ClientResult<PaginatedDocumentsList>> ListDocumentsAsync<TRequest>(TRequest request = null)
            where TRequest : BasePaginatedRequest, new()
        {
            return ClientCall(async () =>
            {
                return await GetListAsync<TRequest, PaginatedDocumentsList, Document>(
                    async (TRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request);
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedDocumentsList>(BuildUrlPath("ListDocument", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Fetches a single page with no paging loop, using whatever Page the caller set, or no
        /// parameters when request is null. ListAllDocumentTypesAsync hits the same endpoint but
        /// collects every page.
        /// </summary>
        public Task<ClientResult<PaginatedDocumentTypesList>> ListDocumentTypesAsync(BasePaginatedRequest request = null)
        {
            return ClientCall<PaginatedDocumentTypesList>(async () =>
            {
                async Task<ClientResult<PaginatedDocumentTypesList>> GetDocumentTypes(BasePaginatedRequest in_request)
                {
                    Dictionary<string, string> queryParams = GetQueryParams(in_request);
                    return ClientResult.Ok(
                        await _xmlHttpClient.GetAsync<PaginatedDocumentTypesList>(
                            BuildUrlPath("ListDocumentTypes", queryParams)).ConfigureAwait(false));
                }

                return await GetDocumentTypes(request).ConfigureAwait(false);
            });

        }

        /// <summary>
        /// Same endpoint as ListDocumentTypesAsync, but it goes through GetListAsync and so returns
        /// the merged items of every page.
        /// </summary>
        public Task<ClientResult<PaginatedDocumentTypesList>> ListAllDocumentTypesAsync<TRequest>(TRequest request = null)
            where TRequest : BasePaginatedRequest, new()
        {
            return ClientCall<PaginatedDocumentTypesList>(async () =>
            {
                return await GetListAsync<TRequest, PaginatedDocumentTypesList, DocumentType>(
                    async (TRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request);
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedDocumentTypesList>(BuildUrlPath("ListDocumentTypes", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        public Task<ClientResult<PaginatedEmployeesList>> ListEmployeesAsync<TRequest>(TRequest request = null)
            where TRequest : BasePaginatedRequest, new()
        {
            return ClientCall<PaginatedEmployeesList>(async () =>
            {
                return await GetListAsync<TRequest, PaginatedEmployeesList, Employee>(
                    async (TRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request);
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedEmployeesList>(BuildUrlPath("ListEmployees", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        public Task<ClientResult<PaginatedMattersList>> ListMattersAsync<TRequest>(TRequest request = null)
            where TRequest : BasePaginatedRequest, new()
        {
            return ClientCall<PaginatedMattersList>(async () =>
            {
                return await GetListAsync<TRequest, PaginatedMattersList, Matter>(
                    async (TRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request);
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedMattersList>(BuildUrlPath("ListMatters", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        public Task<ClientResult<PaginatedPhoneBooksList>> ListPhoneBooksAsync<TRequest>(TRequest request = null)
            where TRequest : BasePaginatedRequest, new()
        {
            return ClientCall<PaginatedPhoneBooksList>(async () =>
            {
                return await GetListAsync<TRequest, PaginatedPhoneBooksList, PhoneBook>(
                    async (TRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request);
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedPhoneBooksList>(BuildUrlPath("ListPhonebook", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// nameof(NClient) expands to the literal "NClient", so the path is "ReadClient/NClient="
        /// followed by the id. The id is inserted as given, without the encoder or escaping that
        /// BuildUrlPath applies.
        /// </summary>
        public Task<ClientResult<ListClients>> ReadClientAsync(string NClient)
        {
            return ClientCall<ListClients>(async () =>
             {
                 return ClientResult.Ok(await _xmlHttpClient.GetAsync<ListClients>($"ReadClient/{nameof(NClient)}={NClient}").ConfigureAwait(false));
             });
        }

        /// <summary>
        /// The id is placed verbatim after "ReadDocument/DOCID=". The same holds for the other Read
        /// methods below, whose parameter names are spelled out in the path.
        /// </summary>
        public Task<ClientResult<ListDocuments>> ReadDocumentAsync(string DocId)
        {
            return ClientCall<ListDocuments>(async () =>
            {
                return ClientResult.Ok(await _xmlHttpClient.GetAsync<ListDocuments>($"ReadDocument/DOCID={DocId}").ConfigureAwait(false));
            });
        }

        public Task<ClientResult<ListDocumentProfiles>> ReadDocumentProfileAsync(string Nprofile)
        {
            return ClientCall<ListDocumentProfiles>(async () =>
             {
                 return ClientResult.Ok(await _xmlHttpClient.GetAsync<ListDocumentProfiles>($"ReadDocumentProfile/NPROFILE={Nprofile}").ConfigureAwait(false));
             });
        }

        public Task<ClientResult<ListMatters>> ReadMatterAsync(string NMatter)
        {
            return ClientCall<ListMatters>(async () =>
            {
                // nameof yields "NMatter", so the request path is "ReadMatter/NMatter=" followed
                // by the id.
                return ClientResult.Ok(await _xmlHttpClient.GetAsync<ListMatters>($"ReadMatter/{nameof(NMatter)}={NMatter}").ConfigureAwait(false));
            });
        }

        public Task<ClientResult<ListPhoneBook>> ReadPhoneBookAsync(string NPhoneBook)
        {
            return ClientCall<ListPhoneBook>(async () =>
            {
                return ClientResult.Ok(await _xmlHttpClient.GetAsync<ListPhoneBook>($"ReadPhoneBook/NPhonebook={NPhoneBook}").ConfigureAwait(false));
            });
        }

        /// <summary>
        /// Pages through SearchClients with the given filters. GetListAsync sets Page on the
        /// caller's request object and creates a new one if it is null.
        /// </summary>
        public Task<ClientResult<PaginatedClientsList>> SearchClientsAsync(SearchClientsRequest request)
        {
            return ClientCall<PaginatedClientsList>(async () =>
            {
                return await GetListAsync<SearchClientsRequest, PaginatedClientsList, Client>(
                    async (SearchClientsRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request ?? new SearchClientsRequest());
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedClientsList>(BuildUrlPath("SearchClients", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Pages through SearchDocument. The filters from the request are repeated on every page,
        /// and only Page changes between calls.
        /// </summary>
        public Task<ClientResult<PaginatedDocumentsList>> SearchDocumentsAsync(SearchDocumentsRequest request)
        {
            return ClientCall(async () =>
            {
                return await GetListAsync<SearchDocumentsRequest, PaginatedDocumentsList, Document>(
                    async (SearchDocumentsRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request ?? new SearchDocumentsRequest());
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedDocumentsList>(
                            BuildUrlPath("SearchDocument", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Pages through SearchMatters in the same way. The combined result keeps the counts from
        /// the first page.
        /// </summary>
        public Task<ClientResult<PaginatedMattersList>> SearchMattersAsync(SearchMattersRequest request)
        {
            return ClientCall<PaginatedMattersList>(async () =>
            {
                return await GetListAsync<SearchMattersRequest, PaginatedMattersList, Matter>(
                    async (SearchMattersRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request ?? new SearchMattersRequest());
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedMattersList>(BuildUrlPath("SearchMatters", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Pages through SearchPhoneBook in the same way. Any page that fails turns the whole
        /// search into an Error result.
        /// </summary>
        public Task<ClientResult<PaginatedPhoneBooksList>> SearchPhoneBooksAsync(SearchPhoneBooksRequest request)
        {
            return ClientCall<PaginatedPhoneBooksList>(async () =>
            {
                return await GetListAsync<SearchPhoneBooksRequest, PaginatedPhoneBooksList, PhoneBook>(
                    async (SearchPhoneBooksRequest in_request) =>
                    {
                        Dictionary<string, string> queryParams = GetQueryParams(in_request ?? new SearchPhoneBooksRequest());
                        return ClientResult.Ok(await _xmlHttpClient.GetAsync<PaginatedPhoneBooksList>(BuildUrlPath("SearchPhoneBook", queryParams)).ConfigureAwait(false));
                    },
                    request).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Sends the update as a GET with its fields in the path. Unlike CreateDocumentAsync, it
        /// returns Ok without checking a Response flag in the body, so a failure reported by the
        /// server has to be read from the returned value.
        /// </summary>
        public Task<ClientResult<UpdateDocumentResponse>> UpdateDocumentAsync(UpdateDocumentRequest request)
        {
            return ClientCall<UpdateDocumentResponse>(async () =>
            {
                Dictionary<string, string> queryParams = GetQueryParams(request ?? new UpdateDocumentRequest());
                return ClientResult.Ok(await _xmlHttpClient.GetAsync<UpdateDocumentResponse>(
                    BuildUrlPath("UpdateDocument", queryParams)).ConfigureAwait(false));
            });
        }

        /// <summary>
        /// Releases the HTTP client created in the constructor. Calls started after this point
        /// cannot use it.
        /// </summary>
        public void Dispose()
        {
            _xmlHttpClient.Dispose();
        }
    }
}
