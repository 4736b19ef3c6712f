// Written for the build: Startup adds this controller's assembly as an application part
// (typeof(DiscoveryController)). It serves the discovery profile sets of IDiscoveryUnitOfWork at
// api/v1/discovery/profilesets, the path the discovery client calls.
using System.Net;
using Microsoft.AspNetCore.Mvc;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Discovery.Entities;
using PriraTor.AuthorityServer.Persistence;
using PriraTor.AuthorityServer.Utils;

namespace PriraTor.AuthorityServer.Controllers
{
    [ApiController]
    [Route("api/v1/discovery/profilesets")]
    [Permission(DiscoveryPermissions.Read)]
    public class DiscoveryController : ControllerBase
    {
        private readonly IDiscoveryUnitOfWork _unitOfWork;

        public DiscoveryController(IDiscoveryUnitOfWork unit_of_work)
        {
            _unitOfWork = unit_of_work;
        }

        [HttpGet]
        public async Task<IEnumerable<DiscoveryProfileSet>> GetProfileSets() => await _unitOfWork.DiscoveryProfileSets.ListAsync();

        [HttpGet("{id:guid}")]
        public async Task<IActionResult> GetProfileSet(Guid id)
        {
            var set = await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(id);
            return set == null ? NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, "Could not find profile set")) : Ok(set);
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpPost]
        public async Task<IActionResult> CreateProfileSet([FromBody] DiscoveryProfileSet profile_set)
        {
            var now = DateTimeOffset.UtcNow;
            profile_set.Id = profile_set.Id == Guid.Empty ? Guid.NewGuid() : profile_set.Id;
            profile_set.CreatedTime = now;
            profile_set.ModifiedTime = now;
            profile_set.CreatedBy ??= User.Identity?.Name ?? string.Empty;
            profile_set.ModifiedBy ??= profile_set.CreatedBy;
            await _unitOfWork.DiscoveryProfileSets.AddAsync(profile_set);
            return CommitResult(await _unitOfWork.SaveChangesAsync(), () => CreatedAtAction(nameof(GetProfileSet), new { id = profile_set.Id }, profile_set));
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpDelete("{id:guid}")]
        public async Task<IActionResult> DeleteProfileSet(Guid id)
        {
            var set = await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(id);
            if (set == null)
            {
                return NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, "Could not find profile set"));
            }
            _unitOfWork.DiscoveryProfileSets.Delete(set);
            return CommitResult(await _unitOfWork.SaveChangesAsync(), NoContent);
        }

        private IActionResult CommitResult(DbCommitResult result, Func<IActionResult> on_success) => result.Result switch
        {
            DbCommitResult.ResultCodes.Success => on_success(),
            DbCommitResult.ResultCodes.ConcurrencyError => Conflict(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Conflict, result.ErrorMessage)),
            DbCommitResult.ResultCodes.ConstraintError => Conflict(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Conflict, result.ErrorMessage)),
            _ => StatusCode(500, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.InternalServerError, result.ErrorMessage)),
        };
    }
}
