/*
 * Saves a batch of scan profiles sent through MediatR. The Request carries the profile array, and
 * the Validator rejects a null array or any null entry. The Handler gives each profile that lacks
 * an id the value Guid.Empty. It then maps the whole array to the infrastructure scan profile
 * models and passes it to the scan profile service in one call. The mapper is built once and
 * shared by every Handler instance.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Features.ScanProfiles;
using PriraTor.WebApps.Feature.ScanProfiles;
using FluentValidation;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.CaptureDevices
{
    public static class UpdateScanProfiles
    {
        public class Request : IRequest
        {
            public Request(ScanProfile[] profiles)
            {
                Profiles = profiles;
            }

            public ScanProfile[] Profiles { get; }
        }

        public class Validator : AbstractValidator<Request>
        {
            public Validator()
            {
                RuleFor(request => request.Profiles).NotNull();
                RuleForEach(request => request.Profiles).NotNull();
            }
        }

        public class Handler : IRequestHandler<Request>
        {
            private readonly IScanProfileService _service;

            /// <summary>
            /// Built once when the type is first used, with maps for both the profile and its
            /// settings, so nested settings are converted along with each profile.
            /// </summary>
            private static readonly IMapper Mapper = CreateMapper();

            private static IMapper CreateMapper()
            {
                return new MapperConfiguration(expression =>
                {
                    expression.CreateMap<ScanProfile, Infrastructure.Models.ScanProfiles.ScanProfile>();
                    expression.CreateMap<ScanSettings, Infrastructure.Models.ScanProfiles.ScanSettings>();
                }).CreateMapper();
            }

            public Handler(IScanProfileService service)
            {
                _service = service;
            }

            public Task Handle(Request request, CancellationToken cancellationToken)
            {
                foreach (var profile in request.Profiles)
                {
                    //Look through scanprofile objects and if the id is null, set Guid.Empty as id
                    if (!profile.Id.HasValue)
                    {
                        // This changes the profile objects held by the request itself, so after
                        // Handle runs the caller sees Guid.Empty where the id was missing.
                        profile.Id = Guid.Empty;
                    }
                }
                // A null Profiles array or a null entry would already have thrown in the loop
                // above; the Validator rules cover both cases. The method returns a completed Unit
                // task.
                _service.SaveScanProfiles(Mapper.Map<Infrastructure.Models.ScanProfiles.ScanProfile[]>(request.Profiles));
                return Unit.Task;
            }
        }
    }
}
