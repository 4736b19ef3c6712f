/*
 * Begins preprocessing for an item. The item's queue type picks an indexing page from the page
 * service, and that page's first enabled preprocessor id becomes the initial stage. When a stage
 * exists, a new preprocessor is created, added to the repository and started there. When none
 * exists, an item in BeingModified is put back in its queue. Both paths end in one commit.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Queue;
using MediatR;

public class CreatePreProcessorCommandHandler : IRequestHandler<CreatePreProcessorCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IPageManagementService _pageService;

    public CreatePreProcessorCommandHandler(IRepository<IDomainEvent> repository, IPageManagementService pageService)
    {
        _repository = repository;
        _pageService = pageService;
    }

    public async Task Handle(CreatePreProcessorCommand request, CancellationToken cancellationToken)
    {
        // getFirstStage throws if the item, its queue or a matching page is missing, so those
        // cases never reach either branch.
        var initialStage = getFirstStage(request.ItemId);

        if (initialStage is null)
        {
            noOp(request.ItemId);
        }
        else
        {
            startFirstStage(request, initialStage.Value);
        }

        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private void startFirstStage(CreatePreProcessorCommand request, Guid initialStage)
    {
        var processor = createPreProcessor(request);
        // Start is called only after createPreProcessor has added the processor, and it receives
        // the stage id found by getFirstStage.
        processor.Start(initialStage);
    }

    private void noOp(Guid itemId)
    {
        var item = _repository.Get<Item>(itemId);
        if (item == null)
        {
            throw new InvalidOperationException();
        }

        // Only an item in BeingModified is enqueued. An item in any other status is left
        // unchanged.
        if (item.Status == ItemStatus.BeingModified)
        {
            item.Enqueue();
        }
    }

    private Guid? getFirstStage(Guid itemId)
    {
        var item = _repository.Get<Item>(itemId) ?? throw new InvalidOperationException("Current PreProcessor has no item available");
        var queue = _repository.Get<Queue>(item.QueueId) ?? throw new InvalidOperationException("Current item has no queue, and cannot run a configuration");
        // The first IIndexingPage whose QueueTypes contains the queue's type is used, and any
        // later matches are ignored.
        var queuePage = _pageService.GetPages().OfType<IIndexingPage>()
            .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queue.QueueType)) ?? throw new InvalidOperationException("Page does not exist");
        // Preprocessors are taken in page order and disabled ones are skipped. If none is enabled,
        // the result is null, which sends Handle to noOp.
        var initialStage = queuePage.PreProcessors
            .Where(p => p.Enabled)
            .FirstOrDefault()?.Id;
        return initialStage;
    }

    private PreProcessor createPreProcessor(CreatePreProcessorCommand request)
    {
            var item = _repository.Get<Item>(request.ItemId);

            // The preprocessor takes its queue id from the item. Adding it to the repository makes
            // it part of the commit in Handle.
            var preprocessor =
                PreProcessor.Create(request.ItemId, queueId: item.QueueId);
            _repository.Add(preprocessor);

            return preprocessor;
        }
    }
