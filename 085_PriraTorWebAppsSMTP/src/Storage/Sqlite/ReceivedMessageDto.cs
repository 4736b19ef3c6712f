/*
 * Row shape for ReceivedMessages: Id and Received hold text, and Summary holds JSON.
 */
namespace PriraTor.WebApps.SMTP.Storage.Sqlite
{
    public class ReceivedMessageDto
    {
        public string Id { get; set; }
        public string Received { get; set; }
        public MailItemStatus Status { get; set; }
        public string Summary { get; set; }
    }
}
