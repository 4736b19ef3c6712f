/*
 * Handles a hook action on an indexing item. It first records a history entry on the item's stored
 * file. It then finds the page configuration, picks the first enabled custom action flagged for
 * that hook type, and sends a processing command through the mediator. When the request has no
 * page id, the page is found from the item's queue type in the read model, after polling until the
 * item and its queue can be read. A missing page or action gives a no-op response. Otherwise the
 * response carries the processor id and tells the caller to wait, and history is logged even when
 * nothing is processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Polly;
using Polly.Timeout;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class HandleHookActionRequestHandler : IRequestHandler<HandleHookActionRequest, HookActionResponse>
{
	private readonly SettingsManager _settingsManager;
	private readonly IMediator _mediator;
	private readonly System.Security.Principal.IPrincipal _user;
	private readonly ISessionAccessor _session;
	private readonly IndexingReadContext _readModel;
	private readonly IPageManagementService _pageManagement;
	private readonly IFileStorageRepository _fileStorage;
	private readonly PriraTor.WebApps.Common.Infrastructure.EventStore.IRepository<PriraTor.WebApps.Common.Domain.IDomainEvent> _repository;

	public HandleHookActionRequestHandler(
		SettingsManager settingsManager,
		IMediator mediator,
		System.Security.Principal.IPrincipal user,
		ISessionAccessor session,
		IndexingReadContext readModel,
		IPageManagementService pageManagement,
		IFileStorageRepository fileStorage,
		PriraTor.WebApps.Common.Infrastructure.EventStore.IRepository<PriraTor.WebApps.Common.Domain.IDomainEvent> repository)
	{
		_settingsManager = settingsManager;
		_mediator = mediator;
		_user = user;
		_session = session;
		_readModel = readModel;
		_pageManagement = pageManagement;
		_fileStorage = fileStorage;
		_repository = repository;
	}

	/// <summary>
	/// The history entry is written before any lookup, so it is kept even when the method returns a
	/// no-op.
	/// </summary>
	public async Task<HookActionResponse> Handle(HandleHookActionRequest request, CancellationToken cancellationToken)
	{
		// Log the hook event to item history
		await logHistoryEvent(request);

		// Step 1: Look up the page config
		var pageId = request.PageId;
		if (string.IsNullOrEmpty(pageId))
		{
			pageId = await getPageIdFromItem(request, cancellationToken);
		}

		// Only cached pages of type RIAPage count, so a page with this id but another type also
		// leads to the no-op below.
		var page = _settingsManager.Cached.AppPages
			.Where(y => y.Id == pageId && y is RIAPage)
			.Cast<RIAPage>()
			.FirstOrDefault();

		if (page == null)
		{
			return HookActionResponse.NoOp(request.ItemId, request.Action);
		}

		// Step 2: Find the custom action for this hook type
		CustomAction? hookAction = null;
		// The first enabled action in page order whose hook flag matches wins. A hook type with no
		// case here leaves the action null and gives a no-op.
		switch (request.Action)
		{
			case HookActionType.PostMerge:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsPostMergeHook);
				break;
			case HookActionType.MovePage:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsMovePageHook);
				break;
			case HookActionType.RotatePage:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsRotateHook);
				break;
			case HookActionType.DeletePage:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsDeleteHook);
				break;
			case HookActionType.SplitPrimary:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsPrimarySplitHook);
				break;
			case HookActionType.SplitSecondary:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsSecondarySplitHook);
				break;
			case HookActionType.PreMerge:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsPreMergeHook);
				break;
			case HookActionType.EditPdf:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsEditPdfHook);
				break;
			case HookActionType.EditPdfSplit:
				hookAction = page.Actions.FirstOrDefault(y => y.Enabled && y.Hooks.IsEditPdfSplitHook);
				break;
		}

		if (hookAction == null)
		{
			return HookActionResponse.NoOp(request.ItemId, request.Action);
		}

		// Step 3: Send ProcessItemV2Command
		var command = new ProcessItemV2Command(
			request.ItemId,
			hookAction.Id,
			IdentityHelper.GetUserId(_user),
			MetadataCollection.Empty,
			new FileSelection { Subject = true })
		{
			// Null when there is no session, no token, or a token that does not parse as a GUID.
			SessionId = getSessionId(),
			FromHookName = request.Action.ToString()
		};
		// The id returned by the command goes back in the response so the caller can track the
		// processing it is waiting on.
		var processorId = await _mediator.Send(command, cancellationToken);

		// Step 4: Return WaitForAction
		return new HookActionResponse
		{
			ItemId = request.ItemId,
			Action = request.Action,
			PageId = page.Id,
			ProcessorId = processorId,
			Result = HookActionResultType.WaitForAction
		};
	}

	/// <summary>
	/// Polls the read model every 50 ms until the item exists with its queue loaded, for up to 30
	/// seconds. With the optimistic strategy, Polly cancels ct at the deadline and throws
	/// TimeoutRejectedException, which reaches the caller of getPageIdFromItem.
	/// </summary>
	private async Task waitForRead(CancellationToken cancellationToken, Guid itemId)
	{
		var policy = Policy.TimeoutAsync(TimeSpan.FromSeconds(30), TimeoutStrategy.Optimistic, (context, span, result) => result);
		await policy.ExecuteAsync(async (CancellationToken ct) =>
		{
			while (!ct.IsCancellationRequested)
			{
				var readItem = await _readModel.Items.Include(dto => dto.Queue)
					.FirstOrDefaultAsync(dto => dto.Id == itemId, cancellationToken);

				if (readItem != null)
				{
					// A tracked query returns the instance the context already holds, so reloading
					// pulls current values from the database on each pass.
					await _readModel.Entry(readItem).ReloadAsync(ct);

					if (readItem != null && readItem.Queue != null)
					{
						break;
					}
				}

				// The delay observes ct, so a timeout or cancellation ends the loop here by
				// throwing.
				await Task.Delay(50, ct);
			}
		}, cancellationToken);
	}

	/// <summary>
	/// Returns the id of the first indexing page whose queue types contain the item's queue type,
	/// or null when none does. A null id normally finds no page in Handle and gives a no-op.
	/// </summary>
	private async Task<string> getPageIdFromItem(HandleHookActionRequest request, CancellationToken cancellationToken)
	{
		await waitForRead(cancellationToken, request.ItemId);

		// Untracked, so the item and queue are read fresh rather than reusing the instance tracked
		// during polling.
		var item = await _readModel.Items
			.AsNoTracking()
			.Include(i => i.Queue)
			.FirstOrDefaultAsync(i => i.Id == request.ItemId, cancellationToken);

		// When no page handles the queue type the result is null; item or item.Queue being null
		// here throws.
		var page = _pageManagement.GetPages()
			.OfType<IIndexingPage>()
			.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId));

		return page?.Id;
	}

	private Guid? getSessionId()
	{
		var tokenValue = _session.Session?.Token;
		if (tokenValue == null) return null;
		return Guid.TryParse(tokenValue, out var guid) ? guid : null;
	}

	/// <summary>
	/// SplitPrimary, SplitSecondary and EditPdfSplit all map to the split event. PreMerge and any
	/// other value have no case, so nothing is logged for them.
	/// </summary>
	private async Task logHistoryEvent(HandleHookActionRequest request)
	{
		IHistoryEvent historyEvent = null;
		switch (request.Action)
		{
			case HookActionType.PostMerge:
				historyEvent = new IndexingItemMergedEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
			case HookActionType.RotatePage:
				historyEvent = new IndexingItemRotatedEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
			case HookActionType.DeletePage:
				historyEvent = new IndexingItemPageDeletedEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
			case HookActionType.SplitPrimary:
				historyEvent = new IndexingItemSplitEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
			case HookActionType.SplitSecondary:
				historyEvent = new IndexingItemSplitEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
			case HookActionType.MovePage:
				historyEvent = new IndexingItemPageMovedEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
			case HookActionType.EditPdf:
				historyEvent = new IndexingItemEditPdfEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
			case HookActionType.EditPdfSplit:
				historyEvent = new IndexingItemSplitEvent(IdentityHelper.GetUserId(_user), request.EventMetadata);
				break;
		}

		if (historyEvent == null) return;

		await pushEvent(request.ItemId, historyEvent);
	}

	/// <summary>
	/// The cast requires the stored file to be an IBundle, otherwise it throws
	/// InvalidCastException. Commit persists the appended entry through the file storage.
	/// </summary>
	private async Task pushEvent(Guid aggreagateId, IHistoryEvent historyEvent)
	{
		((IBundle)getFile(aggreagateId)).History.Add(historyEvent);
		await _fileStorage.Commit();
	}

	private IFile getFile(Guid itemId)
	{
		// Loads the item aggregate from the event store only to learn which stored file belongs to
		// it.
		var file = _repository.Get<PriraTor.WebApps.Indexing.Domain.Item.Item>(itemId).FileId;
		var itemFile = _fileStorage.Get(file);
		return itemFile;
	}
}
