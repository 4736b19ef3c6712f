/*
 * Identifies a record either by number or by integer uri; the uri constructor leaves Number null,
 * and the number constructor leaves Uri null.
 */
namespace PriraTor.Connectors.HPRecordsManager.Library.Models
{
    public class RecordHandle
    {
        public string Number { get; set; }
        public int? Uri { get; set; }

        public RecordHandle()
        {
        }

        public RecordHandle(string number)
        {
            Number = number;
        }

        public RecordHandle(int uri)
        {
            Uri = uri;
        }
    }
}
