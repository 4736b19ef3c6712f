/*
 * Returns the notes of one item as ItemNote models. Handle first loads the item only to learn its
 * queue and to answer 404 when it is absent. guard then answers 403 unless the user may view that
 * queue. Only after both checks does it query the item's notes, dropping removed ones unless the
 * request asks for them, and map the list through a shared mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetNotesRequestHandler : IRequestHandler<GetNotesRequest, ItemNote[]>
{
	/// <summary>
	/// Built once for the type and shared by every handler instance; MetadataProfile supplies the
	/// maps that the Metadata member relies on.
	/// </summary>
	private static readonly IMapper Mapper = new MapperConfiguration(expression =>
	{
		expression.AddProfile<MetadataProfile>();

		expression
			.CreateMap<NoteDto, ItemNote>()
			.ForMember(note => note.Metadata, opt => opt.MapFrom(dto => dto.Metadata.AsEnumerable()));
	}).CreateMapper();

	private readonly IndexingReadContext _read;
	private readonly IPermissionsService _authz;
	private readonly IPrincipal _user;

	public GetNotesRequestHandler(IndexingReadContext read, IPermissionsService authz, IPrincipal user)
	{
		_read = read;
		_authz = authz;
		_user = user;
	}

	public async Task<ItemNote[]> Handle(GetNotesRequest request, CancellationToken cancellationToken)
	{
		ItemDto? item = await _read.Items
			.AsNoTracking()
			.FirstOrDefaultAsync(dto => dto.Id == request.ItemId, cancellationToken);

		// Checking the item first means an unknown item id gives 404 rather than an empty note
		// array.
		if (item == null) throw new HttpResponseException(HttpStatusCode.NotFound);

		guard(item);

		IQueryable<NoteDto> query = _read.Notes
			.AsNoTracking()
			.Where(dto => dto.Item.Id == request.ItemId);

		// Removed notes stay hidden by default; IncludeRemoved turns the filter off.
		if (!request.Query.IncludeRemoved)
		{
			query = query.Where(n => !n.Removed);
		}

		List<NoteDto>? notes = await query
			.ToListAsync(cancellationToken);

		return Mapper.Map<ItemNote[]>(notes);
	}

	/// <summary>
	/// Returns quietly when the user may view the item's queue; otherwise the request ends with
	/// Forbidden.
	/// </summary>
	private void guard(ItemDto itemDto)
	{
		if (_authz.Authorize(_user, IndexingResource.ForQueue(itemDto.QueueId), IndexingOperations.Queue.View))
		{
			return;
		}

		throw new HttpResponseException(HttpStatusCode.Forbidden);
	}
}
