/*
 * Callbacks an upload run uses to ask whether to halt, confirm a halt, warn the user, profile, set
 * status and track the current record.
 */
namespace PriraTor.Uploads
{
    public interface IUploadEvents
    {
        bool HaltUpload { get; }

        bool OnHaltConfirmation();
        void NotifyUserOfWarning(string message, string caption);
        void ProfileMessage(string message);
        void SetStatus(string status_text);
        void SetCurrentRecord(IUploadIndexRecord current_record);
    }
}
