/*
 * Immutable, value-equal record pairing a server URL with a user id.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client
{
    public record ConnectionInfo(Uri ServerUrl, string UserId);
}
