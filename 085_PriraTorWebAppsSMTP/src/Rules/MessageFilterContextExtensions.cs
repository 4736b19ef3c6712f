// Written for the build: the filter context step the SMTP rule runners (AzureBlobActionRunner) take to let their
// placeholders read the message. The members carry the names the runner gives the message's metadata
// (message.address.from, message.address.to, message.subject, message.timestamp, message.host).
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.SMTP;

public static class MessageFilterContextExtensions
{
    public static FilterContextBuilder AddMessage(this FilterContextBuilder builder, MessageSummary message)
    {
        if (message == null) return builder;
        return builder
            .AddMember("message.address.from", message.From ?? string.Empty)
            .AddMember("message.address.to", string.Join(";", message.To ?? Array.Empty<string>()))
            .AddMember("message.subject", message.Subject ?? string.Empty)
            .AddMember("message.timestamp", message.Timestamp.ToString())
            .AddMember("message.host", message.Host ?? string.Empty);
    }
}
