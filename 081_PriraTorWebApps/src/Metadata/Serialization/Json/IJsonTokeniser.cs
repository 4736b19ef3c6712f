using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Metadata.Serialization.Json;

/// <summary>
/// Represents an object capable of converting a specific JSON token type into 
/// a concrete object and vice-versa.
/// </summary>
/// <typeparam name="TObject">The type that will be used to represent the specified JSON token type.</typeparam>
public interface IJsonTokeniser<TObject>
{
    /// <summary>
    /// Converts a JSON token into an instance of <see cref="TObject" />.
    /// </summary>
    /// <param name="token">The token to convert.</param>
    /// <returns>A new instance of <see cref="TObject" /> based on the JSON token.</returns>
    TObject Read(JToken token);

    /// <summary>
    /// Converts the specified <see cref="TObject" /> into a JSON token.
    /// </summary>
    /// <param name="collection">The object to convert.</param>
    /// <returns>A JSON token representing the object.</returns>
    JToken Write(TObject collection);
}
