/*
 * Where a job reads its data from; RestApi, with value 0, is the default.
 */
namespace PriraTor.RestSync.Domain.Enums;

public enum JobSourceTypes
{
    RestApi = 0,
    LocalFile,
    RemoteFile
}
