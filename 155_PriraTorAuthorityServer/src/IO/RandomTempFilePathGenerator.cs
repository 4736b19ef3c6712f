// Written for the build: IRandomTempFilePathGenerator for the config profile zip download: a new
// random file name in the system temp folder.
namespace PriraTor.AuthorityServer.IO
{
    public class RandomTempFilePathGenerator : IRandomTempFilePathGenerator
    {
        public string GeneratePath() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }
}
