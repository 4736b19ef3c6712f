/*
 * Builds the processing summary for one indexing queue. An authorization check runs first, then
 * the handler loads the newest processors for the queue, the queue itself and the indexing page
 * that handles the queue's type. These are mapped into the response, and a page group for moving
 * items is attached when the page has one. Each item's display name is then filled in with a
 * separate lookup.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Extensions;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using PageModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.PageModel;
using PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using QueueModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.QueueModel;
using GroupModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.GroupModel;
using GroupMemberModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.GroupMemberModel;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
  internal class ProcessingSummaryHandler
    : IRequestHandler<ProcessingSummary, ProcessingSummaryResponse>
  {
    private readonly IndexingReadContext _readModel;
    /// <summary>
    /// Static, so one AutoMapper configuration, built once in the static constructor, is shared by
    /// every handler instance.
    /// </summary>
    private static readonly IMapper Mapper;
    private readonly IPageManagementService _pageManagement;
    private readonly IFileStorageRepository _files;
    private readonly IPermissionsService _permissions;
    private readonly IPrincipal _user;

    static ProcessingSummaryHandler()
    {
      var config = new MapperConfiguration(cfg =>
      {
        cfg.CreateMap<ProcessorDto, ProcessingSummaryItemModel>();
        cfg.CreateMap<QueueDto, QueueModel>();

        // Pages are not mapped member by member but go through the custom converter.
        cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();

        cfg.CreateMap<ProcessorStageDto, ProcessingSummaryItemStageModel>();

        cfg.CreateMap<IPage, GroupMemberModel>();
      });

      Mapper = config.CreateMapper();
    }

    /// <summary>
    /// Does nothing when there is no page or the page has no group. Otherwise the members are the
    /// managed pages whose Id appears in the group's page list, and moving is allowed only while
    /// the group is enabled.
    /// </summary>
    private void buildMoveGroups(IIndexingPage page, PageModel model)
    {
      if (page == null || page.Group == null)
      {
        return;
      }
      model.Group = new GroupModel
      {
        CanMoveItems = page.Group.Enabled,
        ControlName = page.Group.ControlName,
        Members = Mapper.Map<GroupMemberModel[]>(_pageManagement.GetPages().Where(p => page.Group.Pages.Any(s => s == p.Id)))
      };
    }

    public ProcessingSummaryHandler(IndexingReadContext readModel, IPageManagementService pageManagement, IFileStorageRepository files,
                                    IPermissionsService permissions, IPrincipal user)
    {
      _readModel = readModel;
      _pageManagement = pageManagement;
      _files = files;
      _permissions = permissions;
      _user = user;
    }

    public async Task<ProcessingSummaryResponse> Handle(ProcessingSummary message, CancellationToken ct)
    {
      // Runs before any query, so a caller without view rights gets a QueueNotFoundException and
      // never receives data.
      await guardQueue(message.QueueId);
      // Keeps only the 50 most recently started processors for this queue, with their stages
      // loaded.
      var processors = await _readModel.Processors.Include(p => p.Item).ThenInclude(i => i.Queue).Include(dto => dto.Stages)
                                       .AsQueryable().Where(p => p.Item.Queue.Id == message.QueueId)
                                       .OrderByDescending(dto => dto.Started).Take(50).ToListAsync(ct);

      var queue = await _readModel.Queues.FindAsync(message.QueueId);
      // Picks the first indexing page that lists the queue's type among its QueueTypes.
      var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(type => type.Id == queue.TypeId));

      var model = new ProcessingSummaryResponse
      {
        Items = Mapper.Map<ProcessingSummaryItemModel[]>(processors),
        Queue = Mapper.Map<QueueModel>(queue),
        Page = Mapper.Map<PageModel>(page)
      };

      buildMoveGroups(page, model.Page);

      // Issues one extra query per item, up to 50, to load the item's file.
      foreach (var item in model.Items)
      {
        var processor = await _readModel.Processors.Include(p => p.Item).ThenInclude(s => s.File).AsQueryable()
                                        .FirstOrDefaultAsync(p => p.Item.Id == item.ItemId, ct);

        // Falls back to the item Id in "D" format, meaning 32 hex digits in hyphenated groups,
        // when the file has no name.
        item.Name = processor.Item.File.Name ?? processor.Item.Id.ToString("D");
      }

      return model;
    }

    /// <summary>
    /// Returns a faulted task instead of throwing, so the exception surfaces when the caller awaits
    /// the task.
    /// </summary>
    private Task guardQueue(Guid queueId)
    {
      if (_permissions.Authorize(_user, IndexingResource.ForQueue(queueId),
                                 "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
      {
        return Task.CompletedTask;
      }
      return Task.FromException(new QueueNotFoundException(queueId));
    }
  }
}
