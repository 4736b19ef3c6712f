/*
 * Where a job reads its items from: a REST API, a local file or a remote file.
 */
namespace PriraTor.RestSync.Api.Models;

public enum JobSourceTypes
{
    RestApi,
    LocalFile,
    RemoteFile,
}
