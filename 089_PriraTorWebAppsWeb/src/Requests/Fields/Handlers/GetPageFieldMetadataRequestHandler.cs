/*
 * Describes the metadata shape of a page's fields for the requesting user. Handle finds the page
 * by id and accepts only indexing and forms pages; anything else, including no match, gets a 404.
 * It then checks that the user may view that page, throwing UnauthorizedAccessException otherwise.
 * getFieldModel picks the page's field list and flattens one level of separators. createFieldModel
 * maps each field, recursing into grid columns, to a single, collection or object definition, and
 * the fields that map to null are dropped. All of this work is synchronous, so the result is
 * handed back through Task.FromResult.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Enumerable;
using JetBrains.Annotations;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
    /// <summary>
    /// The injected IPrincipal is the user checked against page permissions on each request.
    /// </summary>
    [UsedImplicitly]
    public class GetPageFieldMetadataRequestHandler : IRequestHandler<GetPageFieldMetadataRequest, MetadataDefinition[]>
    {
        private readonly IPageManagementService _pageService;
        private readonly IPermissionsService _permissionService;
        private readonly ILogger<GetPageFieldMetadataRequestHandler> _logger;
        private readonly IPrincipal _user;

        public GetPageFieldMetadataRequestHandler(IPageManagementService pageService, IPermissionsService permissionService, ILogger<GetPageFieldMetadataRequestHandler> logger, IPrincipal user)
        {
            _pageService = pageService;
            _permissionService = permissionService;
            _logger = logger;
            _user = user;
        }

        /// <summary>
        /// The switch tests IIndexingPage before IFormsPage, so a page implementing both is guarded
        /// only as an indexing page.
        /// </summary>
        public Task<MetadataDefinition[]> Handle(GetPageFieldMetadataRequest request, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Attempting to get page {pageId}", request.PageId);
            // When several pages share the id, the first one returned by GetPages is used; when
            // none match, page is null and falls to the 404 default.
            var page = _pageService.GetPages().FirstOrDefault(p => p.Id == request.PageId);
            switch (page)
            {
                case IIndexingPage indexingPage:
                    guard(indexingPage);
                    break;
                case IFormsPage formPage:
                    guard(formPage);
                    break;
                default:
                    throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            _logger.LogDebug("Mapping fields to metadata definition");
            return Task.FromResult(getFieldModel(page));
        }

        /// <summary>
        /// Authorizes the user for the forms view operation on the page's FormsResource. The user
        /// is logged only at trace level.
        /// </summary>
        private void guard(IFormsPage page)
        {
            _logger.LogDebug("Checking page permissions for user");
            _logger.LogTrace("User: {user}", _user);

            if (!_permissionService.Authorize(_user, FormsResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
                throw new UnauthorizedAccessException("Failed to access page");
        }

        /// <summary>
        /// Same check as the forms guard but against IndexingResource and the indexing view
        /// operation; the two overloads differ only in resource and operation.
        /// </summary>
        private void guard(IIndexingPage page)
        {
            _logger.LogDebug("Checking page permissions for user");
            _logger.LogTrace("User: {user}", _user);
            if (!_permissionService.Authorize(_user, IndexingResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/indexing/page#view"))
                throw new UnauthorizedAccessException("Failed to access page");
        }

        /// <summary>
        /// The forms and indexing cases both read Fields. The default case is not reached from
        /// Handle, because Handle only lets those two page kinds through.
        /// </summary>
        private MetadataDefinition[] getFieldModel(IPage page)
        {
            System.Collections.Generic.IEnumerable<Field> fields;
            switch (page)
            {
                case IFormsPage ForPage:
                    fields = ForPage.Fields;
                    break;
                case IIndexingPage ForPage:
                    fields = ForPage.Fields;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(page));
            }

            // All returns true for an empty list, so a page with no fields takes this branch and
            // still returns an empty array.
            if (fields.All(y => y is PageSeperator))
            {
                // Only one level is flattened, in order: separators holding [a, b] and [c] give
                // definitions for a, b and c.
                return fields.Cast<PageSeperator>().SelectMany(y => y.Fields).Select(createFieldModel).NonNull().ToArray();
            }

            // NonNull drops the fields that map to no definition, so the array can be shorter than
            // the field list.
            return fields.Select(createFieldModel).NonNull().ToArray();
        }

        /// <summary>
        /// Cases are tested top to bottom and the first match wins, so for a type deriving from
        /// another listed type the earlier case decides. Types matching no case reach the final
        /// return null, which both callers filter out.
        /// </summary>
        private MetadataDefinition createFieldModel(Field arg)
        {
            switch (arg)
            {
                case CustomField customField:
                    // An unlisted FieldType value throws ArgumentOutOfRangeException, which fails
                    // the whole request rather than skipping the field.
                    switch (customField.FieldType)
                    {
                        // Single-valued custom types map to one scalar entry named after the
                        // field. The kinds a custom field is stored as (016) are cased beside the
                        // data type names: an alias on the enum would change the names it writes.
                        case FieldTypes.TextBox:
                        case FieldTypes.TextArea:
                        case FieldTypes.DropDown:
                        case FieldTypes.RadioButtons:
                        case FieldTypes.CHARACTER:
                        case FieldTypes.TEXT:
                        case FieldTypes.PICK:
                        case FieldTypes.LOOKUP:
                        case FieldTypes.NUMERIC:
                        case FieldTypes.DATE:
                        case FieldTypes.YESNO:
                            return new SingleMetadataDefinition
                            {
                                Id = customField.FieldName
                            };
                        // Multi-valued kinds become a collection whose member is one scalar named
                        // "value".
                        case FieldTypes.CheckBoxes:
                        case FieldTypes.MultiSelect:
                        case FieldTypes.MULTIVALUE:
                        case FieldTypes.PICKLIST:
                        case FieldTypes.MULTIVALUE_LOOKUP:
                            return new CollectionMetadataDefinition
                            {
                                Id = customField.FieldName,
                                Member = new SingleMetadataDefinition()
                                {
                                    Id = "value"
                                }
                            };
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                case RatingField ratingField:
                    return new SingleMetadataDefinition
                    {
                        Id = ratingField.FieldName
                    };
                // Existing fields yield no definition and are dropped by the caller.
                case ExistingField _:
                    return null;
                // Each grid row becomes an object whose members are the columns mapped
                // recursively, with null columns removed. For example, grid "Lines" with a numeric
                // column "Qty" and an image column yields Lines → value{Qty}.
                case GridField gridField:
                    return new CollectionMetadataDefinition()
                    {
                        Id = gridField.FieldName,
                        Member = new ObjectMetadataDefinition()
                        {
                            Id = "value",
                            Members = gridField.Columns.Select(createFieldModel).NonNull().ToArray()
                        }
                    };
                // Lookup grids take the same collection-of-objects shape as grids, with their own
                // columns as members.
                case LookupGridField lookupGridField:
                    return new CollectionMetadataDefinition()
                    {
                        Id = lookupGridField.FieldName,
                        Member = new ObjectMetadataDefinition
                        {
                            Id = "value",
                            Members = lookupGridField.Columns.Select(createFieldModel).NonNull().ToArray()
                        }
                    };
                // These three kinds produce no definition.
                case ImageField _:
                case HtmlField _:
                case AttachmentViewerField _:
                    return null;
                // Browse, connector lookup and connector search fields each map to one scalar
                // named after the field.
                case BrowseField browseField:
                    return new SingleMetadataDefinition()
                    {
                        Id = browseField.FieldName
                    };
                case ConnectorLookupField connectorLookupField:
                    return new SingleMetadataDefinition
                    {
                        Id = connectorLookupField.FieldName
                    };
                case ConnectorSearchField connectorField:
                    return new SingleMetadataDefinition
                    {
                        Id = connectorField.FieldName
                    };
                case LookupField lookupField:
                    switch (lookupField.FieldType)
                    {
                        // The kinds a lookup is stored as (016), as for custom fields above.
                        case LookupField.LookupType.TextBox:
                        case LookupField.LookupType.SingleTextbox:
                        case LookupField.LookupType.SingleNumeric:
                        case LookupField.LookupType.TextArea:
                        case LookupField.LookupType.DropDown:
                        case LookupField.LookupType.RadioButtons:
                        case LookupField.LookupType.QueryableDropdown:
                        case LookupField.LookupType.CHARACTER:
                        case LookupField.LookupType.TEXT:
                        case LookupField.LookupType.PICK:
                        case LookupField.LookupType.PERMISSIVE:
                        case LookupField.LookupType.LOOKUP:
                        case LookupField.LookupType.NUMERIC:
                        case LookupField.LookupType.DATE:
                            return new SingleMetadataDefinition
                            {
                                Id = lookupField.FieldName
                            };
                        // Multi-valued lookup kinds become a collection with a scalar "value"
                        // member, like the custom multi-valued kinds.
                        case LookupField.LookupType.CheckBoxes:
                        case LookupField.LookupType.MultiSelect:
                        case LookupField.LookupType.QueryableMulti:
                        case LookupField.LookupType.PICKLIST:
                        case LookupField.LookupType.MULTIVALUE:
                        case LookupField.LookupType.PERMISSIVE_LOOKUP:
                            return new CollectionMetadataDefinition
                            {
                                Id = lookupField.FieldName,
                                Member = new SingleMetadataDefinition()
                                {
                                    Id = "value"
                                }
                            };
                        // Unlisted lookup kinds throw, failing the request just as unknown custom
                        // types do.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                // Integration find, date and numeric fields each map to one scalar named after the
                // field.
                case IntegrationFindField integrationFindField:
                    return new SingleMetadataDefinition
                    {
                        Id = integrationFindField.FieldName
                    };
                case DateField dateField:
                    return new SingleMetadataDefinition
                    {
                        Id = dateField.FieldName
                    };
                case NumericField numericField:
                    return new SingleMetadataDefinition
                    {
                        Id = numericField.FieldName
                    };
            }

            // Reached only by field types that match no case above; the null is removed by NonNull
            // in each caller.
            return null;
        }
    }
}
