/*
 * Turns a form posted to a metadata capture frontend into metadata item models. It finds the
 * frontend by id among the actions of every indexing page and keeps only its enabled fields. It
 * wraps the posted form with those fields through the proxy factory, lets the result converter
 * parse the field values, and maps the parsed metadata with an AutoMapper mapper configured from
 * MetadataProfile. The same enabled-field list goes to both the proxy and the converter.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using MediatR;
using Newtonsoft.Json;
using Serilog;

namespace PriraTor.WebApps.Web.API
{
    public class SubmitCaptureFrontendDataRequestHandler : IRequestHandler<SubmitCaptureFrontendDataRequest, MetadataItemModel[]>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly MvcFormFieldCollectionProxy.Factory _mvcFormFieldCollectionProxy;
        private readonly IFieldResultConverter _resultConverter;
        /// <summary>
        /// Built once per handler instance, when the instance is created, from MetadataProfile
        /// alone.
        /// </summary>
        private readonly IMapper _mapper = createMapper();
        
        private static IMapper createMapper()
        {
            return new MapperConfiguration(expression =>
            {
                expression.AddProfile<MetadataProfile>();
            }).CreateMapper();
        }

        public SubmitCaptureFrontendDataRequestHandler(IPageManagementService pageManagement, MvcFormFieldCollectionProxy.Factory mvcFormFieldCollectionProxy, IFieldResultConverter resultConverter)
        {
            _pageManagement = pageManagement;
            _mvcFormFieldCollectionProxy = mvcFormFieldCollectionProxy;
            _resultConverter = resultConverter;
        }

        public async Task<MetadataItemModel[]> Handle(SubmitCaptureFrontendDataRequest request, CancellationToken cancellationToken)
        {
            // Only IIndexingPage pages and MetadataCaptureFrontend frontends are searched. If two
            // frontends share the id, the first in page, action and frontend order wins.
            var frontend = _pageManagement.GetPages().OfType<IIndexingPage>()
                .SelectMany(p => p.Actions)
                .SelectMany(a => a.Frontends)
                .OfType<MetadataCaptureFrontend>()
                .FirstOrDefault(f => f.Id == request.FrontendId);

            if (frontend == null)
            {
                // An unknown frontend id is thrown as an HttpResponseException carrying NotFound,
                // instead of returning a result.
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // Disabled fields are dropped before parsing, so the proxy and converter see only
            // enabled fields. ToList fixes one list for both calls below.
            var fields = frontend.Fields.Where(f => !f.Disabled).ToList();
            
            var formFieldCollection = _mvcFormFieldCollectionProxy(request.Form, fields);
            var metadata = await _resultConverter.ParseFieldResults(formFieldCollection, fields, cancellationToken);

            return _mapper.Map<MetadataItemModel[]>(metadata.ToList());
        }
    }
}
