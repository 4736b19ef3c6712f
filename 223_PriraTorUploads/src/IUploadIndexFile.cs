/*
 * An upload index file with path parts and read-direction and read-only flags; it is opened, read
 * one record at a time through CurrentRecord, and saved back.
 */
namespace PriraTor.Uploads
{
    public interface IUploadIndexFile
    {
        string Path { get; }
        string Name { get; }
        string Directory { get; }
        bool ReadBackwards { get; set; }
        bool ReadOnly { get; set; }

        bool OpenFile();
        bool HasRecords { get; }
        bool ReadNextRecord();
        IUploadIndexRecord CurrentRecord { get; }
        bool SaveChanges();
    }
}
