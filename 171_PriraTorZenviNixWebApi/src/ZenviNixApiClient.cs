/*
 * A typed client for one web API, built on JsonHttpClient. Most of its methods are one-line GET
 * queries: each turns a params object into a query-string dictionary and lets the base GetAsync
 * send the request and deserialize the JSON reply. Document upload is the exception. It builds a
 * multipart request carrying the XML properties and the file bytes, sends it through the base
 * SendAsync, and maps the status code to a returned id or a thrown exception.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.ZenviNix.WebApi;

public class ZenviNixApiClient : JsonHttpClient
{
    /// <summary>
    /// All three arguments go unchanged to JsonHttpClient, which owns the base address, the key and
    /// the logger used below.
    /// </summary>
    public ZenviNixApiClient( Uri base_url, string api_key, ILogger logger ) : base( base_url, api_key, logger )
    {
    }
    //
    // /api/documents
    //
    public async Task<long> AddDocumentFile( AddDocumentFileParams document_params, System.IO.FileStream stream, DocumentPropertiesXml properties, CancellationToken cancellation_token = new CancellationToken() )
    {
        // document_params travel in the query string, while the properties and the file travel in
        // the request body.
        string url = BuildUrlPath( "api/documents", document_params.ToDictionary() );
        // Disposing the request also disposes its content, so the form, the StreamContent and with
        // them the caller's stream are released when this method exits.
        using var request = new HttpRequestMessage( HttpMethod.Post, url );
        var xml_content = new StringContent( properties.ToXml(), Encoding.UTF8, "application/xml" );
        var file_content = new StreamContent( stream );
        file_content.Headers.ContentType = new MediaTypeHeaderValue( "application/octet-stream" );
        var form = new MultipartFormDataContent();
        form.Add( xml_content, "DocumentPropertiesXml" );
        // The part names are the form field names sent to the server. The file name comes from
        // stream.Name with its directory stripped, so "C:\docs\a.pdf" is sent as "a.pdf".
        form.Add( file_content, "DocumentFile", System.IO.Path.GetFileName( stream.Name ) );
        request.Content = form;
        using( var response = await SendAsync( request, cancellation_token ).ConfigureAwait( false ) )
        {
            // The body is read before the status is checked so it can be logged and attached to
            // any exception.
            string content = await response.Content.ReadAsStringAsync().ConfigureAwait( false );
            Logger.LogInformation( "StatusCode={0} Content='{1}'", response.StatusCode, content );
            switch( response.StatusCode )
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                    // Success expects the body to be a bare integer id, so "42" returns 42. Any
                    // other text makes long.Parse throw instead of returning.
                    return long.Parse( content );
                case HttpStatusCode.BadRequest:
                    {
                        // A 400 reply is parsed as validation problem details, and the raw body is
                        // also kept on the exception.
                        var validation_problem = JsonConvert.DeserializeObject<ValidationProblemDetails>( content );
                        throw new ValidationException( response.StatusCode, response.ReasonPhrase, content, validation_problem );
                    }
                default:
                    // Every other status, including other 2xx codes, throws with the status, the
                    // reason phrase and the body.
                    throw new ApiException( response.StatusCode, response.ReasonPhrase, content );
            }
        }
    }
    // /api/buildings
    public Task<ArrayResponse<BuildingSummary>> QueryBuildings( QueryBuildingsParams query_params, CancellationToken cancellation_token = new CancellationToken() ) => GetAsync<ArrayResponse<BuildingSummary>>( "api/buildings", query_params.ToDictionary(), cancellation_token );
    // /api/documents/categories
    public Task<ArrayResponse<DocumentCategory>> QueryDocumentCategories( ODataParams query_params, CancellationToken cancellation_token = new CancellationToken() ) => GetAsync<ArrayResponse<DocumentCategory>>( "api/documents/categories", query_params.ToDictionary(), cancellation_token );
    // /api/documents/portal-groups
    public Task<ArrayResponse<DocumentPortalGroup>> QueryDocumentPortalGroups( ODataParams query_params, CancellationToken cancellation_token = new CancellationToken() ) => GetAsync<ArrayResponse<DocumentPortalGroup>>( "api/documents/portal-groups", query_params.ToDictionary(), cancellation_token );
    //
    // /api/divisions
    //
    public Task<ArrayResponse<Division>> GetDivisions( CancellationToken cancellation_token = new CancellationToken() ) => GetAsync<ArrayResponse<Division>>( "api/divisions", null, cancellation_token );
    //
    // /api/buildings/{building_id}/creditors
    //
    public Task<ArrayResponse<Creditor>> QueryBuildingCreditors( string building_id, ODataParams query_params, CancellationToken cancellation_token = new CancellationToken() ) => GetAsync<ArrayResponse<Creditor>>( "api/buildings/" + building_id + "/creditors", query_params.ToDictionary(), cancellation_token );
    // /api/buildings/{building_id}/lots
    public Task<ArrayResponse<Lot>> QueryBuildingLots( string building_id, ODataParams query_params, CancellationToken cancellation_token = new CancellationToken() ) => GetAsync<ArrayResponse<Lot>>( "api/buildings/" + building_id + "/lots", query_params.ToDictionary(), cancellation_token );
    //
    // /api/master-chart/creditors
    //
    public Task<ArrayResponse<Creditor>> QueryMasterChartCreditors( ODataParams query_params, CancellationToken cancellation_token = new CancellationToken() ) => GetAsync<ArrayResponse<Creditor>>( "api/master-chart/creditors", query_params.ToDictionary(), cancellation_token );
}
