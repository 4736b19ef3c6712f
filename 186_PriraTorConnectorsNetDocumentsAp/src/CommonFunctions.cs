namespace PriraTor.Connectors.NetDocuments.ApiClients;

/// <summary>
/// Conversions between the two API versions' names for a custom attribute: the v2 API (profile attributes) numbers
/// custom attributes from 1001 on, the v1 API (attribute values, search expressions' keys) by their own number.
/// An id that is not such a number is returned as given.
/// </summary>
public static class CommonFunctions
{
    private const int V2_CUSTOM_ATTRIBUTE_OFFSET = 1000;

    public static string TranslateCustomAttributeIdV2ToV1(string id) =>
        int.TryParse(id, out var number) && number > V2_CUSTOM_ATTRIBUTE_OFFSET ? (number - V2_CUSTOM_ATTRIBUTE_OFFSET).ToString() : id;

    public static string TranslateCustomAttributeIdV1ToV2(string id) =>
        int.TryParse(id, out var number) && number is > 0 and <= V2_CUSTOM_ATTRIBUTE_OFFSET ? (number + V2_CUSTOM_ATTRIBUTE_OFFSET).ToString() : id;
}
