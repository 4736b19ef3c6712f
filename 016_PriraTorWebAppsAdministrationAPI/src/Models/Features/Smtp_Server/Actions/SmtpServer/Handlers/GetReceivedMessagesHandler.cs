/*
 * Answers a MediatR query for received SMTP messages by sending two further queries through the
 * mediator: one for a page of messages and one for a total. The page query passes on Skip, Take,
 * Sort, Filter and UnprocessedOnly. The count query is given only UnprocessedOnly, not Filter or
 * paging. The page results are mapped to API ReceivedMessage objects with ReceivedMessagesProfile,
 * and the mapper is built once and shared by all instances.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.SMTP;
using PriraTor.WebApps.SMTP.Queries;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class GetReceivedMessagesHandler : IRequestHandler<GetReceivedMessages, GetReceivedMessagesResponse>
    {
        private readonly IMediator _mediator;
        private static IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var configuration = new MapperConfiguration(expression =>
            {
                expression.AddProfile<ReceivedMessagesProfile>();
            });
            return configuration.CreateMapper();
        }
        
        public GetReceivedMessagesHandler(IMediator mediator)
        {
            _mediator = mediator;
        }

        public async Task<GetReceivedMessagesResponse> Handle(GetReceivedMessages request,
            CancellationToken cancellationToken)
        {
            // The initializer awaits the two queries in turn, fetching the page first and the
            // count second, so they never overlap.
            return new GetReceivedMessagesResponse
            {
                ReceivedMessages = await getResults(request),
                Count = await getTotal(request)
            };
        }

        private async Task<long> getTotal(GetReceivedMessages request)
        {
            var query = new GetReceivedMessagesTotalQuery()
            {
                UnprocessedOnly = request.UnprocessedOnly,
            };

            return await _mediator.Send(query);
        }

        private async Task<ReceivedMessage[]> getResults(GetReceivedMessages request)
        {
            var query = new GetReceivedMessagesQuery()
            {
                Skip = request.Skip,
                Take = request.Take,
                Sort = request.Sort,
                Filter = request.Filter,
                UnprocessedOnly = request.UnprocessedOnly
            };

            var results = await _mediator.Send(query);
            // AutoMapper maps the page element by element into an array and keeps the query's
            // order.
            return Mapper.Map<ReceivedMessage[]>(results);
        }
    }
}
