namespace PriraTor.Connectors.Leap.ApiClients.Request
{
    // The shipped request models name this namespace in a using line; no type of it was shipped or is used.
}
