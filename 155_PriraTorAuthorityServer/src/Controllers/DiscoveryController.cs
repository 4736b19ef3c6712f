// Written for the build: Startup adds this controller's assembly as an application part
// (typeof(DiscoveryController)). It serves the discovery profile sets and their profiles of
// IDiscoveryUnitOfWork at the routes the discovery client calls,
// api/v1/discovery/profilesets[/{set uid}[/order | /profiles[/{profile uid}]]], with the
// Contracts.Discovery models as bodies; items are addressed by their Meta.Uid.
using System.Net;
using Microsoft.AspNetCore.Mvc;
using NodaTime;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Discovery;
using PriraTor.AuthorityServer.Contracts;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Persistence;
using PriraTor.AuthorityServer.Utils;
using Entities = PriraTor.AuthorityServer.Discovery.Entities;

namespace PriraTor.AuthorityServer.Controllers
{
    /// <summary>
    /// Every action here needs the read permission. Actions that change data also name the modify
    /// permission.
    /// </summary>
    [ApiController]
    [Route("api/v1/discovery/profilesets")]
    [Permission(DiscoveryPermissions.Read)]
    public class DiscoveryController : ControllerBase
    {
        /// <summary>
        /// Changes made through the repositories are stored only when Commit calls SaveChangesAsync
        /// on this unit of work.
        /// </summary>
        private readonly IDiscoveryUnitOfWork _unitOfWork;

        public DiscoveryController(IDiscoveryUnitOfWork unit_of_work)
        {
            _unitOfWork = unit_of_work;
        }

        [HttpGet]
        public async Task<IEnumerable<DiscoveryProfileSet>> GetProfileSets() =>
            (await _unitOfWork.DiscoveryProfileSets.ListAsync()).Select(ToContract).ToList();

        [HttpGet("{set_id:guid}")]
        public async Task<IActionResult> GetProfileSet(Guid set_id)
        {
            var set = await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(set_id);
            // An unknown id answers 404 with an ErrorResponse instead of an empty body.
            return set == null ? SetNotFound(set_id) : Ok(ToContract(set));
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpPost]
        public async Task<IActionResult> CreateProfileSet([FromBody] DiscoveryProfileSet profile_set)
        {
            // The set's id comes from its Meta.Uid when that parses as a GUID; otherwise it is a
            // new Guid. For example, a body whose Uid is not a GUID gets a fresh id, and every
            // profile sent with it points to that fresh id as its parent.
            var entity = ToEntity(profile_set);
            // A new set may arrive with its profiles; they are stored with it.
            entity.DiscoveryProfiles = (profile_set.DiscoveryProfiles ?? new List<DiscoveryProfile>())
                .Select(profile => ToEntity(profile, entity.Id))
                .ToList();
            await _unitOfWork.DiscoveryProfileSets.AddAsync(entity);
            // The 201 answer points at GetProfileSet with the saved id. It is built only after the
            // save succeeds.
            return await Commit(() => CreatedAtAction(nameof(GetProfileSet), new { set_id = entity.Id }, ToContract(entity)));
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpPut("{set_id:guid}")]
        public async Task<IActionResult> UpdateProfileSet(Guid set_id, [FromBody] DiscoveryProfileSet profile_set)
        {
            var stored = await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(set_id);
            if (stored == null)
            {
                return SetNotFound(set_id);
            }
            // Only the set's own row is written; its profiles change through their own routes.
            var entity = ToEntity(profile_set, stored);
            // The route id wins over any Uid in the body, so the update always lands on the
            // addressed set. The RowVersion comes from the body, so a client holding an outdated
            // one gets 409 from Commit.
            entity.Id = set_id;
            _unitOfWork.DiscoveryProfileSets.Update(entity);
            return await Commit(() =>
            {
                // The stored profiles are attached only after the save, and only for the answer,
                // so the answer lists them even though the written entity held none.
                entity.DiscoveryProfiles = stored.DiscoveryProfiles;
                return Ok(ToContract(entity));
            });
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpDelete("{set_id:guid}")]
        public async Task<IActionResult> DeleteProfileSet(Guid set_id)
        {
            var set = await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(set_id);
            if (set == null)
            {
                return SetNotFound(set_id);
            }
            // Answers 204 with no body once the delete is saved.
            _unitOfWork.DiscoveryProfileSets.Delete(set);
            return await Commit(NoContent);
        }

        /// <summary>
        /// Gives the set's profiles the positions of the listed ids, in that order.
        /// </summary>
        [Permission(DiscoveryPermissions.Modify)]
        [HttpPut("{set_id:guid}/order")]
        public async Task<IActionResult> ReorderProfiles(Guid set_id, [FromBody] IList<Guid> ordered_profile_ids)
        {
            var set = await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(set_id);
            if (set == null)
            {
                return SetNotFound(set_id);
            }
            // Profiles missing from the list keep their position, and listed ids that belong to no
            // profile of this set are ignored. Example: with A at 0, B at 1 and C at 2, the list
            // [B, A] moves A to 1 and B to 0, and C stays at 2. If an id is listed twice, IndexOf
            // uses its first place.
            foreach (var profile in set.DiscoveryProfiles ?? new List<Entities.DiscoveryProfile>())
            {
                var position = ordered_profile_ids.IndexOf(profile.Id);
                // Only profiles whose position actually changes are marked for update, so
                // resending the current order writes nothing.
                if (position > -1 && profile.Position != position)
                {
                    profile.Position = position;
                    _unitOfWork.DiscoveryProfiles.Update(profile);
                }
            }
            return await Commit(NoContent);
        }

        [HttpGet("{set_id:guid}/profiles")]
        public async Task<IActionResult> GetProfiles(Guid set_id, DateTimeOffset? createdAfter = null, DateTimeOffset? modifiedAfter = null)
        {
            var set = await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(set_id);
            if (set == null)
            {
                return SetNotFound(set_id);
            }
            // Both filters are optional and strict: a profile created exactly at createdAfter is
            // left out. When both filters are given, a profile must pass both.
            var profiles = (set.DiscoveryProfiles ?? new List<Entities.DiscoveryProfile>())
                .Where(p => (createdAfter == null || p.CreatedTime > createdAfter) && (modifiedAfter == null || p.ModifiedTime > modifiedAfter))
                .OrderBy(p => p.Position)
                .Select(ToContract)
                .ToList();
            return Ok(profiles);
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpPost("{set_id:guid}/profiles")]
        public async Task<IActionResult> CreateProfile(Guid set_id, [FromBody] DiscoveryProfile discovery_profile)
        {
            if (await _unitOfWork.DiscoveryProfileSets.FindByIdAsync(set_id) == null)
            {
                return SetNotFound(set_id);
            }
            // The set must already exist. The profile's id comes from its Meta.Uid or a new Guid,
            // and its parent always comes from the route.
            var entity = ToEntity(discovery_profile, set_id);
            await _unitOfWork.DiscoveryProfiles.AddAsync(entity);
            return await Commit(() => Ok(ToContract(entity)));
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpPut("{set_id:guid}/profiles/{profile_id:guid}")]
        public async Task<IActionResult> UpdateProfile(Guid set_id, Guid profile_id, [FromBody] DiscoveryProfile discovery_profile)
        {
            var stored = await _unitOfWork.DiscoveryProfiles.FindByIdAsync(profile_id);
            // A profile that belongs to another set gets the same 404 as a missing one, so a route
            // under one set never changes another set's profiles.
            if (stored == null || stored.ParentId != set_id)
            {
                return ProfileNotFound(profile_id);
            }
            // A body without Meta keeps the stored meta. The route then fixes the id and the
            // parent, while name, position, data and RowVersion come from the body.
            var entity = ToEntity(discovery_profile, set_id, stored);
            entity.Id = profile_id;
            _unitOfWork.DiscoveryProfiles.Update(entity);
            return await Commit(() => Ok(ToContract(entity)));
        }

        [Permission(DiscoveryPermissions.Modify)]
        [HttpDelete("{set_id:guid}/profiles/{profile_id:guid}")]
        public async Task<IActionResult> DeleteProfile(Guid set_id, Guid profile_id)
        {
            var stored = await _unitOfWork.DiscoveryProfiles.FindByIdAsync(profile_id);
            if (stored == null || stored.ParentId != set_id)
            {
                return ProfileNotFound(profile_id);
            }
            _unitOfWork.DiscoveryProfiles.Delete(stored);
            // The answer is the deleted profile as it was stored.
            return await Commit(() => Ok(ToContract(stored)));
        }

        private IActionResult SetNotFound(Guid set_id) =>
            NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, $"Discovery profile set {set_id} not found"));

        private IActionResult ProfileNotFound(Guid profile_id) =>
            NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound, $"Discovery profile {profile_id} not found"));

        /// <summary>
        /// Saves the staged change: the answer on success, 409 for a taken name or a stale
        /// RowVersion, 500 otherwise.
        /// </summary>
        private async Task<IActionResult> Commit(Func<IActionResult> on_success)
        {
            // on_success is called only here, and only after a successful save, so every action
            // builds its answer from saved state; on any failure it never runs.
            var result = await _unitOfWork.SaveChangesAsync();
            return result.Result switch
            {
                DbCommitResult.ResultCodes.Success => on_success(),
                DbCommitResult.ResultCodes.ConstraintError => Conflict(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Conflict, result.ErrorMessage)),
                DbCommitResult.ResultCodes.ConcurrencyError => Conflict(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.Conflict, result.ErrorMessage)),
                _ => StatusCode(500, ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.InternalServerError, result.ErrorMessage)),
            };
        }

        /// <summary>
        /// Turns stored DateTimeOffsets into NodaTime Instants, and the id into its string form.
        /// ToEntity reverses this with Instant.ToDateTimeOffset, which gives values with a zero
        /// offset.
        /// </summary>
        private static PrimaryMetaSettings ToMeta(Guid id, DateTimeOffset created, string created_by, DateTimeOffset modified, string modified_by, int build_version) => new PrimaryMetaSettings
        {
            Uid = id.ToString(),
            CreatedTime = Instant.FromDateTimeOffset(created),
            CreatedBy = created_by,
            ModifiedTime = Instant.FromDateTimeOffset(modified),
            ModifiedBy = modified_by,
            BuildVersion = build_version,
        };

        /// <summary>
        /// A null meta, a missing Uid or a Uid that is not a GUID gets a new random id, so such a
        /// body creates a new item rather than matching an existing one.
        /// </summary>
        private static Guid ToId(PrimaryMetaSettings meta) => Guid.TryParse(meta?.Uid, out var id) ? id : Guid.NewGuid();



        /// <summary>
        /// Profiles come out sorted by Position, and a null profile list becomes an empty one.
        /// </summary>
        private static DiscoveryProfileSet ToContract(Entities.DiscoveryProfileSet entity) => new DiscoveryProfileSet
        {
            Name = entity.Name,
            Meta = ToMeta(entity.Id, entity.CreatedTime, entity.CreatedBy, entity.ModifiedTime, entity.ModifiedBy, entity.BuildVersion),
            RowVersion = entity.RowVersion,
            DiscoveryProfiles = (entity.DiscoveryProfiles ?? new List<Entities.DiscoveryProfile>()).OrderBy(p => p.Position).Select(ToContract).ToList(),
        };

        private static DiscoveryProfile ToContract(Entities.DiscoveryProfile entity) => new DiscoveryProfile
        {
            Name = entity.Name,
            Position = entity.Position,
            Meta = ToMeta(entity.Id, entity.CreatedTime, entity.CreatedBy, entity.ModifiedTime, entity.ModifiedBy, entity.BuildVersion),
            RowVersion = entity.RowVersion,
            CompactedData = entity.CompactedData,
        };

        /// <summary>
        /// A body without meta keeps the stored item's meta when there is one.
        /// </summary>
        private static Entities.DiscoveryProfileSet ToEntity(DiscoveryProfileSet set, Entities.DiscoveryProfileSet stored = null)
        {
            // Example: an update body with no Meta takes the stored set's times and authors, while
            // a body with Meta has its values written as given. A new set sent without Meta takes
            // its values from a fresh PrimaryMetaSettings.
            var meta = set.Meta ?? (stored == null ? new PrimaryMetaSettings() : ToContract(stored).Meta);
            return new Entities.DiscoveryProfileSet
            {
                Id = ToId(meta),
                Name = set.Name,
                CreatedTime = meta.CreatedTime.ToDateTimeOffset(),
                CreatedBy = meta.CreatedBy ?? string.Empty,
                ModifiedTime = meta.ModifiedTime.ToDateTimeOffset(),
                ModifiedBy = meta.ModifiedBy ?? string.Empty,
                BuildVersion = meta.BuildVersion,
                RowVersion = set.RowVersion,
            };
        }

        private static Entities.DiscoveryProfile ToEntity(DiscoveryProfile profile, Guid set_id, Entities.DiscoveryProfile stored = null)
        {
            // Profiles follow the same meta rule as sets. A null CompactedData is stored as an
            // empty string, and ParentId always comes from the caller's set id, never from the
            // body.
            var meta = profile.Meta ?? (stored == null ? new PrimaryMetaSettings() : ToContract(stored).Meta);
            return new Entities.DiscoveryProfile
            {
                Id = ToId(meta),
                Name = profile.Name,
                Position = profile.Position,
                CreatedTime = meta.CreatedTime.ToDateTimeOffset(),
                CreatedBy = meta.CreatedBy ?? string.Empty,
                ModifiedTime = meta.ModifiedTime.ToDateTimeOffset(),
                ModifiedBy = meta.ModifiedBy ?? string.Empty,
                BuildVersion = meta.BuildVersion,
                CompactedData = profile.CompactedData ?? string.Empty,
                ParentId = set_id,
                RowVersion = profile.RowVersion,
            };
        }
    }
}
