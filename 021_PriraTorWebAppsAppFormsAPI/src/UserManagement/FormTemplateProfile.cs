/*
 * AutoMapper profile that maps stored form templates to their API model and back; the constructor
 * registers both maps.
 */
using AutoMapper;
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.Forms.Templates;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    public class FormTemplateProfile : Profile
    {
        public FormTemplateProfile()
        {
            mapFormTemplate();
        }

        private void mapFormTemplate()
        {
            // Outbound, MetadataCount is taken from Metadata.Count, so a template with three
            // metadata entries gives 3; on the reverse map Metadata is ignored, so a model never
            // overwrites a template's metadata.
            CreateMap<FormTemplate, FormTemplateModel>()
                .ForMember(y => y.MetadataCount, expression => expression.MapFrom(template => template.Metadata.Count))
                .ReverseMap()
                .ForMember(y => y.Metadata, expression => expression.Ignore());
        }
    }
}
