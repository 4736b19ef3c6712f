/*
 * Asks the mail service to process one received message again by its Id, passing on the request's
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.SMTP;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class RetryReceivedMessageHandler : IRequestHandler<RetryReceivedMessage>
    {
        private readonly IMailService _mailService;
        
        public RetryReceivedMessageHandler(IMailService mailService)
        {
            _mailService = mailService;
        }

        public async Task Handle(RetryReceivedMessage request, CancellationToken cancellationToken)
        {
            var messageId = request.MessageId;

            // The inclusion flags take in held and failed messages and leave out pending ones for
            // this call.
            await _mailService.ProcessPending(messageId, cancellationToken, new ProcessInclusion()
            {
                Held = true,
                Failed = true,
                Pending = false
            });
        }
    }
}
