/*
 * Maps between the stored HTML template type and the API model in both directions, so handlers can
 * create an entity or overwrite an existing one.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Templates;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates
{
    public class HtmlTemplateProfile : Profile
    {
        public HtmlTemplateProfile()
        {
            mapHtmlTemplate();
        }
        private void mapHtmlTemplate()
        {
            CreateMap<PriraTor.WebApps.Util.Templates.Html.Models.HtmlTemplate, HtmlTemplateModel>().ReverseMap();
        }
    }
}
