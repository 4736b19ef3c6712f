/*
 * Maps between the stored email template type and the API model in both directions, so handlers
 * can build a new entity or copy a model onto an existing one.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Templates;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates
{
    public class EmailTemplateProfile : Profile
    {
        public EmailTemplateProfile()
        {
            mapEmailTemplate();
        }
        private void mapEmailTemplate() 
        {
            CreateMap<PriraTor.WebApps.Util.Templates.Email.Models.EmailTemplate, EmailTemplateModel>().ReverseMap();
        }
    }
}
