/*
 * Names a counter and the requesting user and machine, and tags the request with a Guid.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class IDCounterIncrementRequest
    {
        public string CounterName { get; set; }
        public string User { get; set; }
        public string Machine { get; set; }
        public Guid RequestID { get; set; }
    }
}
