// Written for the build: the handler of the lookup field's search (FieldsController.ExecuteLookup), whose logger
// category VueFieldMetadataTransformer also takes. The lookup engine that ran a lookup field's query against its
// data source (SQL Server, ODBC, files, the authority server, ...) and the shape of its results (LookupResults)
// were not shipped; the handler finds the field and answers that its lookup cannot run here (501).
using System.Net;
using MediatR;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

public class ExecuteLookupRequestHandler : IRequestHandler<ExecuteLookupRequest, LookupResults>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly ILogger<ExecuteLookupRequestHandler> _logger;

    public ExecuteLookupRequestHandler(IFieldLocatorStrategy fieldLocator, ILogger<ExecuteLookupRequestHandler> logger)
    {
        _fieldLocator = fieldLocator;
        _logger = logger;
    }

    public Task<LookupResults> Handle(ExecuteLookupRequest request, CancellationToken cancellationToken)
    {
        var field = _fieldLocator.GetField<LookupField>(request.PageId, request.FieldId);
        _logger.LogWarning("Lookup {fieldId} ({type}) asked for; the lookup engine is not part of this build", request.FieldId, field?.FieldType);
        throw new HttpResponseException(HttpStatusCode.NotImplemented, "The lookup engine is not available");
    }
}
