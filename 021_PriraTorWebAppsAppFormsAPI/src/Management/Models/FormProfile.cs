using AutoMapper;
using PriraTor.WebApps.App.Forms.API.Management.Requests;
using PriraTor.WebApps.App.Forms.API.UserManagement;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    // Missing from the shipped part: the mapping profile the form-list handlers add, with the maps
    // GetFormRequestHandler spells out for the same types.

    /// <summary>
    /// Maps form-list requests to FormsQuery and the query's results to the API models.
    /// </summary>
    public class FormProfile : Profile
    {
        public FormProfile()
        {
            CreateMap<PriraTor.WebApps.Forms.Models.FormStatus, FormStatus>();
            CreateMap<FormModel, Form>();
            CreateMap<FormContactModel, Contact>();
            CreateMap<RejectionModel, Rejection>();
            CreateMap<FormsQueryResult, GetFormsResponse>();
            CreateMap<ICampaignSummary, CampaignSummary>();
            CreateMap<FormQueryParameters, FormsQuery>();

            // The query is built for the request's page, then the request's parameters are mapped onto it.
            CreateMap<GetFormsRequest, FormsQuery>()
                .ConstructUsing(request => new FormsQuery(request.PageId))
                .AfterMap((request, query, ctx) => ctx.Mapper.Map(request.Query, query));
            CreateMap<GetUserFormsRequest, FormsQuery>()
                .ConstructUsing(request => new FormsQuery(request.PageId))
                .AfterMap((request, query, ctx) => ctx.Mapper.Map(request.Query, query));
        }
    }
}
