/*
 * Registers the AutoMapper maps between the query DTOs and the web models, and between the EF,
 * query and domain status enums. Most maps copy members by matching names. A few members are built
 * by hand. A form's contact is assembled from its flat UserId and Email, its payment is taken from
 * the nested submission, and a campaign's status is derived from its Active flag.
 */
using AutoMapper;

using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Queries;

namespace PriraTor.WebApps.Forms.Models
{
    public class FormMapperProfile : Profile
    {
        public FormMapperProfile()
        {
            // ReverseMap adds the opposite direction, so each of these enums converts both ways.
            CreateMap<FormStatus, PriraTor.WebApps.Forms.EF.Model.FormStatusEnum>().ReverseMap();
            CreateMap<FormStatus, PriraTor.WebApps.Forms.Domain.Entities.FormStatus>().ReverseMap();

            CreateMap<PriraTor.WebApps.Forms.EF.Model.SubmissionStatus,
                Domain.Entities.SubmissionStatus>().ReverseMap();

            CreateMap<FormDto, FormModel>()
                .ForMember(model => model.Contact, cfg => cfg.MapFrom(dto => new FormContactModel
                {
                    UserId = dto.UserId,
                    Email = dto.Email
                }))
                .ForMember(model => model.Rejection,
                    cfg => { cfg.MapFrom(dto => dto.Rejection); })
                .ForMember(model => model.Submission,
                    cfg => { cfg.MapFrom(dto => dto.Submission); })
                .ForMember(model => model.Payment,
                    cfg => { cfg.MapFrom(dto => dto.Submission != null ? dto.Submission.Payment : null); });

            CreateMap<SubmissionDto, SubmissionModel>();
            CreateMap<RejectionDto, RejectionModel>();
            CreateMap<PaymentsDto, PaymentModel>();
            CreateMap<FormOutputDto, FormOutputModel>();
            CreateMap<FormOutputStatus, FormOutputModelStatus>();
            CreateMap<CampaignDto, CampaignSummary>()
                .ForMember(model => model.Status,
                    cfg => { cfg.MapFrom(dto => dto.Active ? CampaignStatus.Open : CampaignStatus.Closed); });
            // The same map for the campaign summary of the queries (CampaignsForPageQueryHandler maps to that one).
            CreateMap<CampaignDto, Queries.Handlers.CampaignSummary>()
                .ForMember(model => model.Status,
                    cfg => { cfg.MapFrom(dto => dto.Active ? CampaignStatus.Open : CampaignStatus.Closed); });
        }
    }
}
