// Interface the code implements and calls; written from its implementors (ConnectionSettingsManagerProvider.cs).
using PriraTor.Configuration.Models;
using PriraTor.Server.Web.ConnectionProfiles;
using System;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

public interface IConnectionSettingsManagerProvider
{
    IConnectionSettingsManager For(ConnectionProfileConfiguration connection_profile);
}
