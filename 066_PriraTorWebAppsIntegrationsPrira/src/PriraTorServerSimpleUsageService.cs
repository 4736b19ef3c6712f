/*
 * Keeps an in-memory log of submitted file sizes per instance id in one dictionary, pruned on
 * every read. Adding a size appends a timestamped SubmittedFile and returns the instance's
 * remaining byte total. For ranking, each logged file counts less the older it is: its size is
 * divided by five times e raised to its age over the window. Instances with less weighted recent
 * traffic sort first, so callers can pick the least loaded pool member.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public class PriraTorServerSimpleUsageService : IPriraTorServerUsageService
{
    /// <summary>
    /// Window in seconds; only scales the time weighting, not pruning.
    /// </summary>
    private int _slidingWindow;
    private readonly Dictionary<Guid, List<SubmittedFile>> _instances = new Dictionary<Guid, List<SubmittedFile>>();

    public PriraTorServerSimpleUsageService(
        int window = 900) //default to 15 minutes
    {
        _slidingWindow = window;
    }

    private long addInstance(Guid instanceId)
    {
        // Registers the id with an empty list; a second call for the same id would throw.
        _instances.Add(instanceId, []);
        return 0;
    }
    private long getCountForInstance(Guid instanceId)
    {
        if (_instances.ContainsKey(instanceId))
        {
            cleanOldSubmittedFiles(_instances[instanceId]);
            // Plain byte total of the files still within 900 seconds, unweighted.
            return _instances[instanceId].Sum(i => i.FileSize);
        }

        return 0;
    }
    private long getTimeWeightedCountForInstance(Guid instanceId)
    {
        if (_instances.ContainsKey(instanceId))
        {
           cleanOldSubmittedFiles(_instances[instanceId]);
           // Unknown ids give 0 and are not registered, so they rank first.
           return _instances[instanceId].Sum(i => calculateTimeWeightedCount(i.SubmissionDateTime, i.FileSize));
        }
        return 0;
    }
    private long calculateTimeWeightedCount(DateTime timeStamp, long fileSize)
    {
        TimeSpan timeDiff = DateTime.Now - timeStamp;
        // Example with the default 900-second window: a 1000-byte file gives 1000 / 5 = 200 when
        // new, and about 1000 / (2.718 × 5) = 73 after 900 seconds.
        return (long)(fileSize / (Math.Exp(timeDiff.TotalSeconds / _slidingWindow) * 5));
    }
    private void cleanOldSubmittedFiles(List<SubmittedFile> submittedFiles)
    {
        // Prunes by a fixed 900 seconds, whatever window the constructor received.
        submittedFiles.RemoveAll(f => (DateTime.Now - f.SubmissionDateTime).TotalSeconds > 900);
    }
    public long GetInstanceFileSizeCount(Guid instanceId)
    {
        if (_instances.ContainsKey(instanceId))
        {
            return getCountForInstance(instanceId);
        }
        else
        {
            // First query for an id registers it and reports 0.
            return addInstance(instanceId);
        }
    }

    public long AddFileSizeToInstance(Guid instanceId, long value)
    {
        if (_instances.ContainsKey(instanceId))
        {
            _instances[instanceId].Add(new SubmittedFile(value));
            // Returns the pruned total after the new size is included.
            return getCountForInstance(instanceId);
        }
        else
        {
            addInstance(instanceId);
            _instances[instanceId].Add(new SubmittedFile(value));
            return getCountForInstance(instanceId);
        }
    }

    public IEnumerable<Guid> OrderInstancesByFileSize(IEnumerable<Guid> instances)
    {
        var dict = new Dictionary<Guid, long>();
        foreach(var instance in instances)
        {
            // Add throws on a duplicate id in the input.
            dict.Add(instance, getTimeWeightedCountForInstance(instance));
        }

        // OrderBy is stable, so equal weights keep input order; the result is lazy but built from
        // the already-filled dictionary.
        return dict.OrderBy(x => x.Value).Select(a => a.Key);
    }
}
