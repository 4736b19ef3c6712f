/*
 * Builds a ConnectionId from the unique id of each kind of configuration object that can own
 * connection settings, with no null checks or lookups.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Integrations;

public class ConnectionIdBuilder
{
    public ConnectionId ForConnectionProfile(ConnectionProfileConfiguration connection_profile)
    {
        return new ConnectionId(connection_profile.Meta.Uid);
    }

    /// <summary>
    /// Import and output connector profiles expose Uid directly, whereas connection profiles, jobs,
    /// KFI and uploads keep it under Meta.Uid.
    /// </summary>
    public ConnectionId ForImportConnectorProfile(ImportConnectorProfile import_profile)
    {
        return new ConnectionId(import_profile.Uid);
    }

    public ConnectionId ForOutputConnectorProfile(OutputConnectorProfileConfiguration output_profile)
    {
        return new ConnectionId(output_profile.Uid);
    }

    public ConnectionId ForJob(JobConfiguration job)
    {
        return new ConnectionId(job.Meta.Uid);
    }

    public ConnectionId ForKfi(KfiConfiguration kfi)
    {
        return new ConnectionId(kfi.Meta.Uid);
    }


    public ConnectionId ForUpload(UploadConfiguration upload)
    {
        return new ConnectionId(upload.Meta.Uid);
    }
}
