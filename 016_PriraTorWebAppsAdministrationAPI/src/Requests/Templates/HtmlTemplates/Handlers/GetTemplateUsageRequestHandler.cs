/*
 * Finds every reference to an HTML template Id in the cached application pages and returns one
 * usage entry per reference. The first pass covers pages implementing IFieldedPage and matches
 * HtmlFields at top level or as grid columns. The second pass covers DFAPage instances and matches
 * links whose header or footer template is the Id. Entries are not deduplicated.
 */
using System.Linq;
using System.Threading;
using MediatR;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates.Handlers
{
    public class GetTemplateUsageRequestHandler : IRequestHandler<GetTemplateUsageRequest, TemplateUsageResponseModel>
    {
        private readonly SettingsManager _settingsManager;

        public GetTemplateUsageRequestHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }
        public async Task<TemplateUsageResponseModel> Handle(GetTemplateUsageRequest request, CancellationToken cancellationToken)
        {
            var result = new TemplateUsageResponseModel();
            // Reads from the cached settings, so the result reflects whatever page configuration
            // is currently cached.
            var pages = _settingsManager.Cached.AppPages.Where(y => y is IFieldedPage).Cast<IFieldedPage>();
            foreach (var page in pages)
            {
                // The not-null pattern plus the equality test keep only HtmlFields bound to this
                // Id; other field types and HtmlFields with no template never match.
                var htmlFields = page.Fields.Where(y => y is HtmlField { HtmlTemplateId: not null } htmlField && htmlField.HtmlTemplateId == request.Id).ToList();
                // Searches grid columns one level deep and appends the matches to the same list,
                // so they are reported with their page's name and type.
                var htmlGridColumns = page.Fields.Where(y => y is IGridField)
                    .Cast<IGridField>()
                    .SelectMany(grid => grid.Columns.Where(col =>
                        col is HtmlField { HtmlTemplateId: not null } htmlField && htmlField.HtmlTemplateId == request.Id))
                    .ToList();
                htmlFields.AddRange(htmlGridColumns);
                foreach (var field in htmlFields)
                {
                    result.Usages.Add(new TemplateUsageModel()
                    {
                        FieldName = field.FieldName,
                        PageName = page.PageName,
                        PageType = page.PageType.ToString()
                    });
                }
            }

            foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is DFAPage).Cast<DFAPage>())
            {
                // Both checks below run independently, so a link named Orders that uses the Id for
                // both header and footer adds two entries, "Orders - Header" and "Orders -
                // Footer".
                foreach (var link in page.Links.Where(y=> y.FooterHtmlTemplateId != null || y.HeaderHtmlTemplateId != null).ToList())
                {
                    if (link.HeaderHtmlTemplateId == request.Id)
                    {
                        result.Usages.Add(new TemplateUsageModel()
                        {
                            PageName = page.PageName,
                            PageType = page.PageType.ToString(),
                            FieldName = link.Name + " - Header"
                        });
                    }
                    if (link.FooterHtmlTemplateId== request.Id)
                    {
                        result.Usages.Add(new TemplateUsageModel()
                        {
                            PageName = page.PageName,
                            PageType = page.PageType.ToString(),
                            FieldName = link.Name + " - Footer"
                        });
                    }
                }
            }
            return result;
        }
    }
}
