/*
 * Sends a form bundle to a configured HTTP endpoint. Run resolves the endpoint URL, the headers
 * and a custom body through FilterHelper instances built by GetFilterHelper from the same bundle,
 * form, settings and optional user. It then sends the request and throws when the status is not a
 * success. Header text is processed with a helper that also carries decrypted connection
 * passwords. The URL and body helpers load a payment transaction only when their own template
 * references a payment placeholder. The bundle body types skip placeholder processing and are
 * serialized by the JSON, XML or CSV metadata strategies instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Output.Items;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Payments.Transactions.Query;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Output.Endpoint;

public class ApiEndpointOutputStrategy : IOutputStrategy<IApiEndpointOutput>
{
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly SettingsManager _settingsManager;
    private readonly FormsReadContext _formsReadContext;
    private readonly IProfileService _profileService;
    private readonly IMediator _mediator;
    private readonly ILogger<ApiEndpointOutputStrategy> _logger;
    /// <summary>
    /// The serializers are created here rather than injected, and are reused for every Run on this
    /// instance.
    /// </summary>
    private readonly XmlBundleMetadataStrategy _xmlStrategy = new();
    private readonly JsonBundleMetadataStrategy _jsonStrategy = new();
    private readonly CsvBundleMetadataStrategy _csvStrategy = new();

    public ApiEndpointOutputStrategy(IEncryptionHelper encryptionHelper, SettingsManager settingsManager,
        FormsReadContext formsReadContext, IMediator mediator, IProfileService profileService,
        ILogger<ApiEndpointOutputStrategy> logger)
    {
        _encryptionHelper = encryptionHelper;
        _settingsManager = settingsManager;
        _formsReadContext = formsReadContext;
        _mediator = mediator;
        _profileService = profileService;
        _logger = logger;
    }

    public async Task Run(IApiEndpointOutput configuration, OutputStrategyContext context)
    {
        // The profile is fetched only when the form's contact has a user id. Otherwise null is
        // passed on, and GetFilterHelper adds no user placeholders.
        var user = !string.IsNullOrEmpty(context.Form.Contact?.UserId)
            ? await _profileService.GetSummary(context.Form.Contact.UserId)
            : null;

        // The client is disposed when Run returns or throws.
        using var httpClient = new HttpClient();

        // The payment flag is computed from the raw URL template, so the transaction lookup
        // happens only when the URL mentions a payment placeholder.
        var filterMethod =
            await GetFilterHelper(context, false, requiresPaymentPlaceholder(configuration.EndpointUrl), user);
        var message = new HttpRequestMessage();

        message.RequestUri = new Uri((string)await filterMethod.Process(configuration.EndpointUrl));

        // Method strings are matched exactly and case-sensitively. Any other value, such as "post"
        // or "PATCH", leaves the HttpRequestMessage default, which is GET.
        message.Method = configuration.Method switch
        {
            "PUT" => HttpMethod.Put,
            "DELETE" => HttpMethod.Delete,
            "POST" => HttpMethod.Post,
            "GET" => HttpMethod.Get,
            _ => message.Method
        };

        _logger.LogInformation("Building request with method {0} for uri {1}", message.Method, message.RequestUri);

        // This helper includes the decrypted connection passwords, so password placeholders
        // resolve in header keys and values but not in the URL or the body. It never loads payment
        // data.
        var passwordFilterMethod = await GetFilterHelper(context, true, false, user);

        foreach (var header in configuration.Headers)
        {
            // The empty check applies to the raw template, before any placeholders are resolved.
            if (string.IsNullOrEmpty(header.Key) || string.IsNullOrEmpty(header.Value))
            {
                _logger.LogWarning("A header has a null/empty key or value. Skipping");

                continue;
            }

            _logger.LogInformation("Adding header with key {0}", header.Key);

            message.Headers.TryAddWithoutValidation((string)await passwordFilterMethod.Process(header.Key),
                (string)await passwordFilterMethod.Process(header.Value));
        }

        // The three formBundle values select a serialized bundle body. Any other BodyType is
        // treated as a custom template and is also used as the media type of the content, for
        // example "application/json".
        if (configuration.BodyType is "formBundleJson" or "formBundleXml" or "formBundleCsv")
        {
            _logger.LogInformation("Populating body from form bundle");

            await PopulateBodyFromMetadata(message, context, configuration.BodyType);
        }
        else
        {
            _logger.LogInformation("Building custom body content");

            // A separate helper is built for the body because its payment requirement depends on
            // the body template, not on the URL.
            var bodyParser = await GetFilterHelper(context, false, requiresPaymentPlaceholder(configuration.Body), user);
            _logger.LogDebug("Raw Body: {0}", configuration.Body);
            var result = await bodyParser.Process(configuration.Body);
            _logger.LogDebug("Processed Body: {0}", result);

            message.Content = new StringContent(result.Value, Encoding.UTF8, configuration.BodyType);
        }

        _logger.LogInformation("Attempting to send request");
        var response = await httpClient.SendAsync(message);
        _logger.LogInformation($"Response status code: {response.StatusCode}");

        // A failed status surfaces as an exception whose message is the response body, so the
        // caller sees the endpoint's error text.
        if (!response.IsSuccessStatusCode)
        {
            _logger.LogInformation("Non success error code detected, throwing.");
            throw new Exception(await response.Content.ReadAsStringAsync());
        }
    }

    /// <summary>
    /// Serializes the bundle into an in-memory stream and copies it into a UTF-8 StringContent. The
    /// content type is fixed per format: application/json, text/xml or text/csv.
    /// </summary>
    private async Task PopulateBodyFromMetadata(HttpRequestMessage message, OutputStrategyContext context,
        string bodyType)
    {
        switch (bodyType)
        {
            case "formBundleJson":
            {
                await using var ms = new System.IO.MemoryStream();
                
                _jsonStrategy.Write(context.Bundle, ms);

                ms.Position = 0;

                var content = Encoding.UTF8.GetString(ms.ToArray());

                message.Content = new StringContent(content, Encoding.UTF8, "application/json");

                break;
            }
            case "formBundleXml":
            {
                await using var ms = new System.IO.MemoryStream();
                
                _xmlStrategy.Write(context.Bundle, ms);

                ms.Position = 0;

                var content = Encoding.UTF8.GetString(ms.ToArray());

                message.Content = new StringContent(content, Encoding.UTF8, "text/xml");

                break;
            }
            case "formBundleCsv":
            {
                //Empty filter context - we have to use empty because the filter context will be used for the root metadata and the list of all of the child metadata
                var defaultBuilder = new FilterContextBuilderFactory().Default();
                
                
                //Generate the global filter contexts and add them to the root/empty file context
                var globalMetadataBuilder = defaultBuilder.AddGlobalPlaceholders(_settingsManager);
                
                //Load the metadata use in all of the filter contexts
                var metadata = context.Bundle.Metadata;
                
                //Add the global file metadata to the global filter context
                var fileContext = globalMetadataBuilder.AddMetadata(metadata).AddForm(context.Form).AddSiteUrl(_settingsManager.Cached.NotificationSettings.EmailUrl).AddBundleSubmission(context.Bundle);
            
                
                // Unlike the JSON and XML writers, the CSV writer is awaited and also receives
                // fileContext. That context is assembled like GetFilterHelper's, but without a
                // user, passwords or payment, and it is passed unbuilt.
                await using var csvMs = new System.IO.MemoryStream();

                await _csvStrategy.Write(context.Bundle, csvMs, null, fileContext);
                

                csvMs.Position = 0;

                var content = Encoding.UTF8.GetString(csvMs.ToArray());

                message.Content = new StringContent(content, Encoding.UTF8, "text/csv");

                break;
            }
            default:
                // Run only calls this method for the three formBundle values, so reaching this
                // line means the two lists of body types differ.
                throw new InvalidOperationException("Unsupported body type");
        }
    }


    /// <summary>
    /// Every call rebuilds the context from scratch: global placeholders, bundle metadata, form,
    /// site URL and bundle submission. The user, passwords and payment are then layered on as
    /// requested. For example, Run's header helper passes includePasswords true and includePayment
    /// false.
    /// </summary>
    private async Task<FilterHelper> GetFilterHelper(OutputStrategyContext context, bool includePasswords = false,
        bool includePayment = false, IProfile? user = null)
    {
        var filterContext = new FilterContextBuilderFactory().Default()
            .AddGlobalPlaceholders(_settingsManager).AddMetadata(context.Bundle.Metadata).AddForm(context.Form)
            .AddSiteUrl(_settingsManager.Cached.NotificationSettings.EmailUrl).AddBundleSubmission(context.Bundle);

        if (user is not null)
        {
            filterContext.AddUser(user);
        }

        if (includePasswords)
        {
            filterContext.AddPasswords(getPasswords());
        }

        if (includePayment)
        {
            var payment = await getPayment(context);
            filterContext.AddFormPayment(payment);
        }

        return new FilterHelper(filterContext.Build());
    }

    /// <summary>
    /// This is a case-insensitive substring test: PAYMENT["amount"] matches, while null, empty or
    /// text without the quoted bracket does not.
    /// </summary>
    private bool requiresPaymentPlaceholder(string input)
    {
        return !string.IsNullOrEmpty(input) && input.Contains("payment[\"", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Loads the form's submission with its payment from the read context, then sends
    /// GetTransactionQuery through the mediator. A null result is handed to AddFormPayment as it
    /// is.
    /// </summary>
    private async Task<Transaction?> getPayment(OutputStrategyContext context)
    {
        var submisssionId = context.Form.SubmissionId;
        if (submisssionId is null)
        {
            return null;
        }

        var submission = await _formsReadContext.Submissions.Include(dto => dto.Payment)
            .FirstOrDefaultAsync(y => y.Id == submisssionId);

        // Null when there is no submission, no linked payment or no transaction id.
        if (submission?.Payment?.TransactionId is null)
        {
            return null;
        }

        return await _mediator.Send(new GetTransactionQuery(submission.Payment.TransactionId.Value));
    }

    /// <summary>
    /// Password stores with empty values are dropped. Each remaining store becomes a placeholder
    /// named after the store that holds its decrypted value, and the values are decrypted again on
    /// every call.
    /// </summary>
    private List<FilterPrimitive<string>> getPasswords()
    {
        return _settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value)).Select(y =>
            new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value))).ToList();
    }
}
