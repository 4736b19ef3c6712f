using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NodaTime;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Persistence;
using Entities = PriraTor.AuthorityServer.LineItems.Entities;

namespace PriraTor.AuthorityServer.LineItems
{
    /// <summary>
    /// Grid profiles and their input and output documents, stored through ILineItemsUnitOfWork.
    /// A save that breaks a unique name answers 409 with ErrorCodes.DuplicateKey; one whose
    /// RowVersion is stale answers 409 with ErrorCodes.ConcurrentModification and the stored item.
    /// </summary>
    [ApiController]
    [Route("api/v1/lineitems")]
    [Permission(LineItemsPermissions.Read)]
    public class LineItemsController : ControllerBase
    {
        private readonly ILineItemsUnitOfWork _db;
        private readonly ILogger _logger;

        public LineItemsController(ILineItemsUnitOfWork db, ILogger<LineItemsController> logger)
        {
            _db = db;
            _logger = logger;
        }

        #region Grid profiles

        [HttpGet("profiles", Name = "GetGridProfiles")]
        public async Task<WebApiResult<IEnumerable<GridProfile>>> GetGridProfiles()
        {
            _logger.LogDebug("LineItemsController: GetGridProfiles");
            var profiles = await _db.GridProfiles.ListAsync();
            return WebApiResult<IEnumerable<GridProfile>>.Success(profiles.Select(ToContract).ToList());
        }

        [HttpGet("profiles/{profile_id:guid}", Name = "GetGridProfile")]
        public async Task<ActionResult<WebApiResult<GridProfile>>> GetGridProfile(Guid profile_id)
        {
            var profile = await _db.GridProfiles.FindByIdAsync(profile_id);
            if (profile == null)
            {
                return NotFound(WebApiResult<GridProfile>.Failure($"Grid profile {profile_id} not found"));
            }
            return WebApiResult<GridProfile>.Success(ToContract(profile));
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpPost("profiles", Name = "CreateGridProfile")]
        public async Task<ActionResult<WebApiResult<GridProfile>>> CreateGridProfile([FromBody] GridProfile grid_profile)
        {
            var entity = ToEntity(grid_profile);
            // A new profile may arrive with its documents; they are stored with it.
            entity.InputDocuments = (grid_profile.InputDocuments ?? new List<InputDocument>()).Select(document => ToEntity(document, entity.Id)).ToList();
            entity.OutputDocuments = (grid_profile.OutputDocuments ?? new List<OutputDocument>()).Select(document => ToEntity(document, entity.Id)).ToList();
            await _db.GridProfiles.AddAsync(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.GridProfiles.FindByIdAsync(entity.Id)));
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpPut("profiles/{profile_id:guid}", Name = "UpdateGridProfile")]
        public async Task<ActionResult<WebApiResult<GridProfile>>> UpdateGridProfile(Guid profile_id, [FromBody] GridProfile grid_profile)
        {
            var stored = await _db.GridProfiles.FindByIdAsync(profile_id);
            if (stored == null)
            {
                return NotFound(WebApiResult<GridProfile>.Failure($"Grid profile {profile_id} not found"));
            }
            // Only the profile's own row is written; its documents change through their own routes.
            var entity = ToEntity(grid_profile, stored);
            entity.Id = profile_id;
            _db.GridProfiles.Update(entity);
            return await Commit(() =>
            {
                entity.InputDocuments = stored.InputDocuments;
                entity.OutputDocuments = stored.OutputDocuments;
                return ToContract(entity);
            }, async () => ToContract(await _db.GridProfiles.FindByIdAsync(profile_id)));
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpDelete("profiles/{profile_id:guid}", Name = "DeleteGridProfile")]
        public async Task<ActionResult<WebApiResult<GridProfile>>> DeleteGridProfile(Guid profile_id)
        {
            var entity = await _db.GridProfiles.FindByIdAsync(profile_id);
            if (entity == null)
            {
                return NotFound(WebApiResult<GridProfile>.Failure($"Grid profile {profile_id} not found"));
            }
            _db.GridProfiles.Delete(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.GridProfiles.FindByIdAsync(profile_id)));
        }

        #endregion

        #region Input documents

        /// <summary>
        /// The documents of one profile; created_after and modified_after, when given, keep only
        /// the documents created or modified later than that time.
        /// </summary>
        [HttpGet("profiles/{profile_id:guid}/inputdocuments", Name = "GetInputDocuments")]
        public async Task<WebApiResult<IEnumerable<InputDocument>>> GetInputDocuments(Guid profile_id, DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null)
        {
            var documents = (await _db.InputDocuments.ListAsync())
                .Where(d => d.ParentId == profile_id && IsWanted(d.CreatedTime, d.ModifiedTime, created_after, modified_after));
            return WebApiResult<IEnumerable<InputDocument>>.Success(documents.Select(ToContract).ToList());
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpPost("profiles/{profile_id:guid}/inputdocuments", Name = "CreateInputDocument")]
        public async Task<ActionResult<WebApiResult<InputDocument>>> CreateInputDocument(Guid profile_id, [FromBody] InputDocument input_document)
        {
            if (await _db.GridProfiles.FindByIdAsync(profile_id) == null)
            {
                return NotFound(WebApiResult<InputDocument>.Failure($"Grid profile {profile_id} not found"));
            }
            var entity = ToEntity(input_document, profile_id);
            await _db.InputDocuments.AddAsync(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.InputDocuments.FindByIdAsync(entity.Id)));
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpPut("profiles/{profile_id:guid}/inputdocuments/{document_id:guid}", Name = "UpdateInputDocument")]
        public async Task<ActionResult<WebApiResult<InputDocument>>> UpdateInputDocument(Guid profile_id, Guid document_id, [FromBody] InputDocument input_document)
        {
            var stored = await _db.InputDocuments.FindByIdAsync(document_id);
            if (stored == null || stored.ParentId != profile_id)
            {
                return NotFound(WebApiResult<InputDocument>.Failure($"Input document {document_id} not found"));
            }
            var entity = ToEntity(input_document, profile_id, stored);
            entity.Id = document_id;
            _db.InputDocuments.Update(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.InputDocuments.FindByIdAsync(document_id)));
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpDelete("profiles/{profile_id:guid}/inputdocuments/{document_id:guid}", Name = "DeleteInputDocument")]
        public async Task<ActionResult<WebApiResult<InputDocument>>> DeleteInputDocument(Guid profile_id, Guid document_id)
        {
            var entity = await _db.InputDocuments.FindByIdAsync(document_id);
            if (entity == null || entity.ParentId != profile_id)
            {
                return NotFound(WebApiResult<InputDocument>.Failure($"Input document {document_id} not found"));
            }
            _db.InputDocuments.Delete(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.InputDocuments.FindByIdAsync(document_id)));
        }

        #endregion

        #region Output documents

        [HttpGet("profiles/{profile_id:guid}/outputdocuments", Name = "GetOutputDocuments")]
        public async Task<WebApiResult<IEnumerable<OutputDocument>>> GetOutputDocuments(Guid profile_id, DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null)
        {
            var documents = (await _db.OutputDocuments.ListAsync())
                .Where(d => d.ParentId == profile_id && IsWanted(d.CreatedTime, d.ModifiedTime, created_after, modified_after));
            return WebApiResult<IEnumerable<OutputDocument>>.Success(documents.Select(ToContract).ToList());
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpPost("profiles/{profile_id:guid}/outputdocuments", Name = "CreateOutputDocument")]
        public async Task<ActionResult<WebApiResult<OutputDocument>>> CreateOutputDocument(Guid profile_id, [FromBody] OutputDocument output_document)
        {
            if (await _db.GridProfiles.FindByIdAsync(profile_id) == null)
            {
                return NotFound(WebApiResult<OutputDocument>.Failure($"Grid profile {profile_id} not found"));
            }
            var entity = ToEntity(output_document, profile_id);
            await _db.OutputDocuments.AddAsync(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.OutputDocuments.FindByIdAsync(entity.Id)));
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpPut("profiles/{profile_id:guid}/outputdocuments/{document_id:guid}", Name = "UpdateOutputDocument")]
        public async Task<ActionResult<WebApiResult<OutputDocument>>> UpdateOutputDocument(Guid profile_id, Guid document_id, [FromBody] OutputDocument output_document)
        {
            var stored = await _db.OutputDocuments.FindByIdAsync(document_id);
            if (stored == null || stored.ParentId != profile_id)
            {
                return NotFound(WebApiResult<OutputDocument>.Failure($"Output document {document_id} not found"));
            }
            var entity = ToEntity(output_document, profile_id, stored);
            entity.Id = document_id;
            _db.OutputDocuments.Update(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.OutputDocuments.FindByIdAsync(document_id)));
        }

        [Permission(LineItemsPermissions.Modify)]
        [HttpDelete("profiles/{profile_id:guid}/outputdocuments/{document_id:guid}", Name = "DeleteOutputDocument")]
        public async Task<ActionResult<WebApiResult<OutputDocument>>> DeleteOutputDocument(Guid profile_id, Guid document_id)
        {
            var entity = await _db.OutputDocuments.FindByIdAsync(document_id);
            if (entity == null || entity.ParentId != profile_id)
            {
                return NotFound(WebApiResult<OutputDocument>.Failure($"Output document {document_id} not found"));
            }
            _db.OutputDocuments.Delete(entity);
            return await Commit(() => ToContract(entity), async () => ToContract(await _db.OutputDocuments.FindByIdAsync(document_id)));
        }

        #endregion

        /// <summary>
        /// Saves the staged change and turns the outcome into the answer: the saved item, 409 with
        /// DuplicateKey, 409 with ConcurrentModification and the stored item, or 500.
        /// </summary>
        private async Task<ActionResult<WebApiResult<T>>> Commit<T>(Func<T> saved, Func<Task<T>> stored)
        {
            var commit = await _db.SaveChangesAsync();
            switch (commit.Result)
            {
                case DbCommitResult.ResultCodes.Success:
                    return WebApiResult<T>.Success(saved());
                case DbCommitResult.ResultCodes.ConstraintError:
                    return Conflict(WebApiResult<T>.Conflict(default, ErrorCodes.DuplicateKey, commit.ErrorMessage));
                case DbCommitResult.ResultCodes.ConcurrencyError:
                    return Conflict(WebApiResult<T>.Conflict(await stored(), ErrorCodes.ConcurrentModification, commit.ErrorMessage));
                default:
                    _logger.LogError("LineItemsController: save failed: {0}", commit.ErrorMessage);
                    return StatusCode(StatusCodes.Status500InternalServerError, WebApiResult<T>.Failure(commit.ErrorMessage));
            }
        }

        private static bool IsWanted(DateTimeOffset created, DateTimeOffset modified, DateTimeOffset? created_after, DateTimeOffset? modified_after)
        {
            return (created_after == null || created > created_after) && (modified_after == null || modified > modified_after);
        }

        #region Mapping

        private static PrimaryMetaSettings ToMeta(Guid id, DateTimeOffset created, string created_by, DateTimeOffset modified, string modified_by, int build_version)
        {
            return new PrimaryMetaSettings
            {
                Uid = id.ToString(),
                CreatedTime = Instant.FromDateTimeOffset(created),
                CreatedBy = created_by,
                ModifiedTime = Instant.FromDateTimeOffset(modified),
                ModifiedBy = modified_by,
                BuildVersion = build_version
            };
        }

        /// <summary>
        /// A missing or unreadable Uid gets a new Guid.
        /// </summary>
        private static Guid ToId(PrimaryMetaSettings meta)
        {
            return Guid.TryParse(meta?.Uid, out var id) ? id : Guid.NewGuid();
        }

        private static GridProfile ToContract(Entities.GridProfile entity)
        {
            if (entity == null) { return null; }
            return new GridProfile
            {
                Name = entity.Name,
                Meta = ToMeta(entity.Id, entity.CreatedTime, entity.CreatedBy, entity.ModifiedTime, entity.ModifiedBy, entity.BuildVersion),
                RowVersion = entity.RowVersion,
                InputDocuments = (entity.InputDocuments ?? new List<Entities.InputDocument>()).Select(ToContract).ToList(),
                OutputDocuments = (entity.OutputDocuments ?? new List<Entities.OutputDocument>()).Select(ToContract).ToList()
            };
        }

        private static InputDocument ToContract(Entities.InputDocument entity)
        {
            if (entity == null) { return null; }
            return new InputDocument
            {
                Name = entity.Name,
                Meta = ToMeta(entity.Id, entity.CreatedTime, entity.CreatedBy, entity.ModifiedTime, entity.ModifiedBy, entity.BuildVersion),
                RowVersion = entity.RowVersion,
                CompactedData = entity.CompactedData
            };
        }

        private static OutputDocument ToContract(Entities.OutputDocument entity)
        {
            if (entity == null) { return null; }
            return new OutputDocument
            {
                Name = entity.Name,
                Meta = ToMeta(entity.Id, entity.CreatedTime, entity.CreatedBy, entity.ModifiedTime, entity.ModifiedBy, entity.BuildVersion),
                RowVersion = entity.RowVersion,
                CompactedData = entity.CompactedData
            };
        }

        /// <summary>
        /// A body without meta keeps the stored item's meta when there is one.
        /// </summary>
        private static Entities.GridProfile ToEntity(GridProfile profile, Entities.GridProfile stored = null)
        {
            var meta = profile.Meta ?? ToContract(stored)?.Meta ?? new PrimaryMetaSettings();
            return new Entities.GridProfile
            {
                Id = ToId(meta),
                Name = profile.Name,
                CreatedTime = meta.CreatedTime.ToDateTimeOffset(),
                CreatedBy = meta.CreatedBy ?? string.Empty,
                ModifiedTime = meta.ModifiedTime.ToDateTimeOffset(),
                ModifiedBy = meta.ModifiedBy ?? string.Empty,
                BuildVersion = meta.BuildVersion,
                RowVersion = profile.RowVersion
            };
        }

        private static Entities.InputDocument ToEntity(InputDocument document, Guid profile_id, Entities.InputDocument stored = null)
        {
            var meta = document.Meta ?? ToContract(stored)?.Meta ?? new PrimaryMetaSettings();
            return new Entities.InputDocument
            {
                Id = ToId(meta),
                Name = document.Name,
                CreatedTime = meta.CreatedTime.ToDateTimeOffset(),
                CreatedBy = meta.CreatedBy ?? string.Empty,
                ModifiedTime = meta.ModifiedTime.ToDateTimeOffset(),
                ModifiedBy = meta.ModifiedBy ?? string.Empty,
                BuildVersion = meta.BuildVersion,
                CompactedData = document.CompactedData ?? string.Empty,
                ParentId = profile_id,
                RowVersion = document.RowVersion
            };
        }

        private static Entities.OutputDocument ToEntity(OutputDocument document, Guid profile_id, Entities.OutputDocument stored = null)
        {
            var meta = document.Meta ?? ToContract(stored)?.Meta ?? new PrimaryMetaSettings();
            return new Entities.OutputDocument
            {
                Id = ToId(meta),
                Name = document.Name,
                CreatedTime = meta.CreatedTime.ToDateTimeOffset(),
                CreatedBy = meta.CreatedBy ?? string.Empty,
                ModifiedTime = meta.ModifiedTime.ToDateTimeOffset(),
                ModifiedBy = meta.ModifiedBy ?? string.Empty,
                BuildVersion = meta.BuildVersion,
                CompactedData = document.CompactedData ?? string.Empty,
                ParentId = profile_id,
                RowVersion = document.RowVersion
            };
        }

        #endregion
    }
}
