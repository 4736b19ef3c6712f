/*
 * AutoMapper profile that maps FormTemplate to FormTemplateModel and back.
 */
using AutoMapper;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.App.Forms.API.Models.Templates;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates
{
  public class FormTemplateProfile : Profile
  {
    public FormTemplateProfile()
    {
      mapFormTemplate();
    }

    private void mapFormTemplate()
    {
      // The forward map fills MetadataCount from the number of metadata entries. The reverse map
      // ignores Metadata, so mapping a model onto an existing FormTemplate keeps its metadata
      // untouched.
      CreateMap<FormTemplate, FormTemplateModel>()
        .ForMember(y => y.MetadataCount, expression => expression.MapFrom(template => template.Metadata.Count) )
        .ReverseMap()
        .ForMember(y => y.Metadata, expression => expression.Ignore()); ;
    }
  }
}
