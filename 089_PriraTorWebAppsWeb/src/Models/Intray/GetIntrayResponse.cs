/*
 * Response for an intray request. Items starts empty and Accessible starts true, so callers only
 * need to fill in what differs.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Intray
{
    public class GetIntrayResponse
    {
        /// <summary>
        /// The request type must be supplied here; Count is a separate value and is not worked out
        /// from Items.
        /// </summary>
        public GetIntrayResponse(string requestType)
        {
            RequestType = requestType;
        }

        public string RequestType { get; set; }

        public int Count { get; set; }

        public List<IntrayLineModel> Items { get; set; } = new List<IntrayLineModel>();

        public bool Accessible { get; set; } = true;
    }
}
