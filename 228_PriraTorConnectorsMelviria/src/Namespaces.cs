// The SDK namespace named by a using line in Service/Actions/Encryption.cs; none of its types is used.
namespace PriraTor.Connectors.Sdk.Core.Exceptions { }
