/*
 * Follows each upload's chain link through the named collection, returning the starting upload and
 * every upload it chains to, in order.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads;

public class UploadChainBuilder
{
    private readonly PrimaryConfigurationCollection<UploadConfiguration> _uploads;
    private readonly ILogger _logger;

    public UploadChainBuilder(PrimaryConfigurationCollection<UploadConfiguration> uploads, ILogger logger)
    {
        _uploads = uploads;
        _logger = logger;
    }

    public IEnumerable<UploadConfiguration> BuildFor(UploadConfiguration upload)
    {
        var chain = new List<UploadConfiguration> { upload };

        // The walk stops at an empty chain name or a name missing from the collection.
        while (!string.IsNullOrEmpty(upload.ChainToUpload.Name) && _uploads.ContainsName(upload.ChainToUpload.Name))
        {
            upload = _uploads[upload.ChainToUpload.Name];
            // A repeat means a cycle; it is added once more so the logged path shows where the
            // loop closes, such as A -> B -> A.
            if (chain.Contains(upload))
            {
                chain.Add(upload);
                _logger.LogWarning("Upload chain is recursive: " + string.Join(" -> ",
                    chain.Select(u => u.Name ?? string.Empty)));

                return chain;
            }

            chain.Add(upload);
        }

        return chain;
    }
}
