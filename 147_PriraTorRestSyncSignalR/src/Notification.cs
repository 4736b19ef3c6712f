/*
 * A plain message paired with one of four severity levels.
 */
namespace PriraTor.RestSync.SignalR
{
    public enum Severity
    {
        Success,
        Info,
        Warning,
        Error
    }
    public class Notification
    {
        public Notification() { }
        /// <summary>
        /// Unset, this defaults to Success, the enum's zero value.
        /// </summary>
        public Severity Severity { get; set; }
        public string Message { get; set; }
    }
}
