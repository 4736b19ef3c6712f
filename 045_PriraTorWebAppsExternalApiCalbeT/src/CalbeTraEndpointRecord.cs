/*
 * Test record with its own Guid, the local creation time (hiding the base Timestamp) and a value.
 */
using PriraTor.WebApps.ExternalApi.Operations;
using System;

namespace PriraTor.WebApps.ExternalApi.CalbeTra
{
    public class CalbeTraEndpointRecord : EndpointRecord
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public new DateTimeOffset Timestamp { get; set; } = DateTimeOffset.Now;
        public string Value { get; set; }
    }
}
