// Written for the build: the map from 085's received messages to the API's, which
// GetReceivedMessagesHandler loads; not shipped.
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    internal class ReceivedMessagesProfile : Profile
    {
        public ReceivedMessagesProfile()
        {
            CreateMap<PriraTor.WebApps.SMTP.ReceivedMessage, ReceivedMessage>();
        }
    }
}
