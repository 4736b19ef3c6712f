/*
 * Obtains a merchant session from an external payment gateway for a form page that has payments
 * configured. Handle checks the page through guardPage, loads the payment provider instance named
 * by the page's payment settings, and reads the environment, merchant UUID and API key from that
 * instance's settings. It posts these as a form-encoded request, together with the validation URL
 * and domain name sent by the client. It then parses the XML reply into MwResponse and copies its
 * fields into the middleware response. Any transport, status or parsing failure is logged and ends
 * in an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Web.Models.Fields.Payments;
using MediatR;
using Microsoft.AspNetCore.Http;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class GetMerchantSessionRequestHandler : IRequestHandler<GetMerchantSessionRequest, MwMiddlewareGetSessionResponse>
{
    private readonly IPrincipal _user;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IPermissionsService _authz;
    private readonly IPaymentProviderService _paymentProviderService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly ILogger _logger = Log.ForContext<GetMerchantSessionRequestHandler>();

    public GetMerchantSessionRequestHandler(IPrincipal user, IPageLocator<IFormsPage> pageLocator, IPermissionsService authz, IPaymentProviderService paymentProviderService, IHttpContextAccessor httpContextAccessor)
    {
        _user = user;
        _pageLocator = pageLocator;
        _authz = authz;
        _paymentProviderService = paymentProviderService;
        _httpContextAccessor = httpContextAccessor;
    }
    
    
    public async Task<MwMiddlewareGetSessionResponse> Handle(GetMerchantSessionRequest request, CancellationToken cancellationToken)
    {
        var page = guardPage(request.PageId);

        // guardPage gives null only for a disabled page; a refused permission has already thrown
        // UnauthorizedAccessException inside it.
        if (page == null)
        {
            throw new InvalidOperationException("Page is not enabled");
        }

        var instance = await _paymentProviderService.GetInstance(page.Payments.InstanceId);
        // Each setting is read as the first value of the first setting with that id. The
        // environment value then selects the endpoint through getEndpoint, which throws for any
        // name it does not list.
        var endpoint = getEndpoint(instance.Settings.Where(y => y.Id == "environment").FirstOrDefault().Values.FirstOrDefault());
        // The dictionary keys become form field names verbatim in the encoded POST body, alongside
        // the client's validation URL and domain name.
        var parameters = new Dictionary<string, string>
        {
            { "method", "getMerchantSession" },
            { "merchantUUID", instance.Settings.Where(y => y.Id == "merchantUUID").FirstOrDefault().Values.FirstOrDefault() },
            { "apiKey", instance.Settings.Where(y => y.Id == "apiKey").FirstOrDefault().Values.FirstOrDefault() },
            { "validationURL", request.Payload.ValidationUrl },
            { "domainName", request.Payload.DomainName },
            { "displayName",  "MW NORVETRA Payment"}
        };
        
        var httpMessage = new HttpRequestMessage(HttpMethod.Post, endpoint) {Content = new FormUrlEncodedContent(parameters)};

        HttpResponseMessage response = null;
        // Exceptions from sending are logged and swallowed, which leaves response null so
        // execution falls through to the final throw.
        try
        {
            using var client = new HttpClient();

            response = await client.SendAsync(httpMessage);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to dispatch request to Merchant Warrior");
        }
        
        // Comparing with true treats a null response and a non-success status the same way; both
        // skip parsing.
        if (response?.IsSuccessStatusCode == true)
        {
            var xml = await response.Content.ReadAsStringAsync();
        
            try
            {
                var serializer = new XmlSerializer(typeof(MwResponse));

                using (var reader = new StringReader(xml))
                {
                    var mwResponse = (MwResponse)serializer.Deserialize(reader);

                    // A nonzero responseCode is logged, and the parsed values are returned in
                    // either case, with ResponseCode converted to its decimal string, so 0 becomes
                    // "0".
                    if (mwResponse.ResponseCode != 0)
                    {
                        _logger.Error("Failed to get merchant session. Response code: {0}, Response message: {1}", mwResponse.ResponseCode, mwResponse.ResponseMessage);
                    }
                    
                    return new MwMiddlewareGetSessionResponse
                    {
                        ResponseCode = mwResponse.ResponseCode.ToString(),
                        ResponseMessage = mwResponse.ResponseMessage,
                        MerchantSession = mwResponse.MerchantSession
                    };
                }
            }
            catch (Exception e)
            {
                // Reached when the reply is not valid mwResponse XML, or when responseCode is not
                // an integer; the failure is logged and control falls through to the final throw.
                _logger.Error(e, "Failed to dispatch request to Merchant Warrior");
            }
        }
        
        // Reached when sending failed, the status was not successful, or the XML could not be
        // parsed.
        throw new InvalidOperationException("Unable to get merchant session");
    }

    private IFormsPage guardPage(string pageId)
    {
        var page = _pageLocator.GetPage(pageId);

        if (!page.Enabled)
        {
            return null;
        }
        
        if (isPublicLinked(page, out _))
        {
            return page;
        }

        // The View check uses the base page's id, so one grant covers the base page and its links.
        if (_authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), FormsOperations.Page.View))
        {
            return page;
        }

        throw new UnauthorizedAccessException();
    }
    
    private static bool isPublicLinked(IFormsPage page, out ILinkedFormsPage linked)
    {
        linked = null;
        
        // Only a linked page whose Link is public matches; any other page returns false with
        // linked left null.
        if (page is ILinkedFormsPage {Link.IsPublic: true} l)
        {
            linked = l;
            
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Maps the configured environment name to the gateway base URL. Only "production" and "camp"
    /// are accepted, and any other value, including null, falls to the discard arm and throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static string getEndpoint(string endpointValue)
    {
        return endpointValue switch
        {
            "production" => "https://api.merchantwarrior.com/applepay/",
            "camp" => "https://base.merchantwarrior.com/applepay/",
            _ => throw new ArgumentOutOfRangeException($"Environment {endpointValue} is not recognised")
        };
    }

    /// <summary>
    /// Mirrors the mwResponse XML root so that XmlSerializer can bind its responseCode,
    /// responseMessage and merchantSession child elements; the element names are matched
    /// case-sensitively.
    /// </summary>
    [XmlRoot(ElementName="mwResponse")]
    public class MwResponse {
        [XmlElement(ElementName="responseCode")]
        public int ResponseCode { get; set; }
        
        [XmlElement(ElementName="responseMessage")]
        public string ResponseMessage { get; set; }
        
        [XmlElement(ElementName="merchantSession")]
        public string MerchantSession { get; set; }
    }
}
