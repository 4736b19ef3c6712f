/*
 * Where a job reads its data, written as member names.
 */
namespace PriraTor.RestSync.ImportExport.Models
{
    public enum JobSourceTypes
    {
        RestApi = 0,
        LocalFile = 1,
        RemoteFile = 2
    }
}
