/*
 * Adds a note to an indexing item and returns the note as it appears in the read context. Handle
 * loads the item without tracking and answers 404 if it is missing. guard answers 403 unless the
 * user may view the item's queue and the item is Localised. It then sends an AddNoteToItemCommand
 * through the mediator and polls the read context for the returned note id, mapping the found row
 * to the response model.
 */
namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Security.Claims;
    using System.Security.Principal;
    using System.Threading;
    using System.Threading.Tasks;
    using AutoMapper;
    using PriraTor.WebApps.Authorization.PermissionService;
    using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
    using PriraTor.WebApps.Indexing.Domain.Commands.Item;
    using PriraTor.WebApps.Indexing.Domain.Item;
    using PriraTor.WebApps.Indexing.ReadModel;
    using ReadModel = PriraTor.WebApps.Indexing.ReadModel;
    using MediatR;
    using PriraTor.WebApps.Metadata.Serialization.Mapping;
    using Microsoft.EntityFrameworkCore;
    using PriraTor.WebApps.Indexing.ReadModel.Dtos;
    using PriraTor.WebApps.Seedwork.API.ErrorHandling;
    using PriraTor.WebApps.Util;
    using Models;

    public class AddNoteRequestHandler : IRequestHandler<AddNoteRequest, ItemNote>
    {
        private readonly IndexingReadContext _read;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly IMediator _mediator;
        /// <summary>
        /// Built once and shared by every handler instance through the static field. It maps the
        /// request note to the command content, the read-model note row to the response, and the
        /// priority enums between layers.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<MetadataProfile>();
            expression.CreateMap<ItemNote, NoteContent>();
            expression.CreateMap<NoteDto, ItemNote>()
                .ForMember(note => note.Metadata, configurationExpression =>
                {
                    // The row's Metadata is mapped as a sequence, so turning each element into
                    // response metadata falls to the mappings registered above, such as those from
                    // MetadataProfile.
                    configurationExpression.MapFrom(dto => dto.Metadata.AsEnumerable());
                });
            expression.CreateMap<ItemNotePriority, NotePriority>();
            expression.CreateMap<ReadModel.Enums.NotePriority, ItemNotePriority>();
        })
            .CreateMapper();

        public AddNoteRequestHandler(IndexingReadContext read, IPermissionsService authz, IPrincipal user, IMediator mediator)
        {
            _read = read;
            _authz = authz;
            _user = user;
            _mediator = mediator;
        }

        public async Task<ItemNote> Handle(AddNoteRequest request, CancellationToken cancellationToken)
        {
            // The item is read only to check that it exists and to get its queue and status, so
            // change tracking is not needed.
            var itemDto = await _read.Items
                .AsNoTracking<ItemDto>()
                .FirstOrDefaultAsync<ItemDto>(dto => dto.Id == request.ItemId, cancellationToken);
            if (itemDto == null)
                throw new HttpResponseException(HttpStatusCode.NotFound);
            // This runs before the command is sent, so a rejected request adds no note.
            guard(itemDto);

            // The command yields the new note's id. The author is taken from the current
            // principal, and the sticky flag is passed beside the mapped content.
            var noteId = await _mediator.Send(new AddNoteToItemCommand(request.ItemId, Mapper.Map<NoteContent>(request.Note), IdentityHelper.GetUserId(_user), request.Note.Sticky), cancellationToken);

            // The lookup is repeated every 100 ms for up to 30 seconds while it returns null,
            // because the note written by the command may not yet be readable here.
            var noteDto = await PollyHelpers.PollWithTimeout(
                token => _read.Notes.AsNoTracking()
                    .FirstOrDefaultAsync(dto => dto.Id == noteId, token),
                dto => dto == null,
                TimeSpan.FromSeconds(30),
                i => TimeSpan.FromMilliseconds(100),
                cancellationToken);
            return Mapper.Map<ItemNote>(noteDto);
        }

        private void guard(ItemDto itemDto)
        {
            // Both conditions must hold. A user with view permission still gets 403 when the
            // item's status is anything other than Localised.
            if (_authz.Authorize(_user, IndexingResource.ForQueue(itemDto.QueueId), "http://webapps.prirator.com/authorization/operations/indexing/queue#view") &&
                itemDto.Status == ReadModel.Enums.Status.Localised)
                return;
            throw new HttpResponseException(HttpStatusCode.Forbidden);
        }
    }
}
