/*
 * Exposes scan profiles read-only under api/scanProfiles: the whole list, one profile by id, and
 * one profile's scan settings. Each action loads every profile from the scan profile service and,
 * where needed, picks one by GUID. It then maps infrastructure models to API models with an
 * AutoMapper mapper that the constructor builds for each controller instance. The actions are
 * marked async but await nothing, so they complete synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.ScanProfiles;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using PriraTor.WebApps.Web.API.Models.ScanProfiles;
using NSwag.Annotations;
using Infrastructure = PriraTor.WebApps.Administration.Infrastructure;

namespace PriraTor.WebApps.Web.API
{
    using Infrastructure = PriraTor.WebApps.Administration.Infrastructure;
    [Route("api/scanProfiles")]
    public class ScanProfilesController : Controller
    {
        private readonly IScanProfileService _scanProfileService;
        private IMapper _mapper;

        public ScanProfilesController(IScanProfileService scanProfileService)
        {
            // The four maps cover the profile, its settings and the settings' colour and duplex
            // option types, so a profile's nested settings map along with it. Mapping a type pair
            // outside these four makes AutoMapper throw at Map time.
            _mapper = new MapperConfiguration(expression =>
                {
                    expression.CreateMap<Infrastructure.Models.ScanProfiles.ScanProfile, ScanProfile>();
                    expression.CreateMap<Infrastructure.Models.ScanProfiles.ScanSettings, ScanSettings>();
                    expression.CreateMap<Infrastructure.Models.ScanProfiles.ScanSettings.ColourOptions, ScanSettings.ColourOptions>();
                    expression.CreateMap<Infrastructure.Models.ScanProfiles.ScanSettings.DuplexOptions, ScanSettings.DuplexOptions>();
                })
                .CreateMapper();
            _scanProfileService = scanProfileService;
        }

        [HttpGet, Route("profiles")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<ScanProfile>), Description = "Successfully queried scan profiles")]
        public async Task<IActionResult> GetProfiles()
        {
            var profiles = _scanProfileService.GetScanProfiles().AsEnumerable();
            var model = _mapper.Map<IEnumerable<ScanProfile>>(profiles);

            return Ok(model);
        }

        [HttpGet, Route("profiles/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ScanProfile), Description = "Successfully queried scan profile")]
        public async Task<IActionResult> GetProfile(string id)
        {
            // An id that is not a GUID, such as "abc", is answered with 400 before the service is
            // called.
            if (!Guid.TryParse(id, out var guid))
            {
                return BadRequest("Invalid Id");
            }

            var profiles = _scanProfileService.GetScanProfiles().AsEnumerable();
            // SingleOrDefault throws if two profiles share the id. No match leaves profile null.
            var profile = profiles.SingleOrDefault(a => a.Id == guid);
            var model = _mapper.Map<ScanProfile>(profile);

            return Ok(model);
        }

        [HttpGet, Route("profiles/{id}/settings")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ScanSettings), Description = "Successfully queried scan profile settings")]
        public async Task<IActionResult> GetScanSettings(string id)
        {
            if (!Guid.TryParse(id, out var guid))
            {
                return BadRequest("Invalid Id");
            }

            var profiles = _scanProfileService.GetScanProfiles().AsEnumerable();
            // The null-conditional makes both a missing profile and a profile without settings end
            // in the 404 below.
            var profile = profiles.SingleOrDefault(a => a.Id == guid)?.ScanSettings;
            if (profile == null)
            {
                return NotFound();
            }

            var model = _mapper.Map<ScanSettings>(profile);

            return Ok(model);
        }
    }
}
