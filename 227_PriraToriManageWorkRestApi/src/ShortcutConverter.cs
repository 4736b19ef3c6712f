/*
 * Reads JSON objects into the concrete IShortcut class named by their wstype field. ReadJson loads
 * the object and maps the wstype string to a WsType member through its EnumMember value. It then
 * picks the matching class, or Tab versus Folder by folder_type, and fills a new instance with
 * serializer.Populate. Writing is switched off, so serialization falls back to default handling.
 * Values it cannot map come back as null rather than as errors.
 */
using PriraTor.iManageWork.RestApi.Models;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace PriraTor.iManageWork.RestApi;

public class ShortcutConverter: JsonConverter
{
    /// <summary>
    /// With CanWrite false, Json.NET does not call WriteJson and writes these objects with its
    /// default handling.
    /// </summary>
    public override bool CanWrite => false;

    public override bool CanConvert(Type objectType)
    {
        return typeof(IShortcut).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        throw new NotSupportedException("Custom converter should only be used while deserializing.");
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        //Load JObject from stream 
        if (reader.TokenType == JsonToken.Null) return null;
        // The whole object is loaded so wstype can be read before a type is chosen, wherever it
        // sits among the fields. A token that is not an object makes Load throw.
        var shortcut = JObject.Load(reader);
        if (shortcut == null) return null;

        // An unrecognized wstype string gives null here, and the method then returns null instead
        // of throwing.
        var wsType = ToNullableEnum<WsType>(shortcut.Value<string>("wstype")!);
        if (wsType == null) return null;

        switch (wsType)
        {
            case WsType.Workspace:
                var workspace = new Workspace();
                // Populate fills the members of an instance that already exists. This avoids going
                // back through this converter, which Deserialize would do for a type that
                // CanConvert accepts.
                serializer.Populate(shortcut.CreateReader(), workspace);
                return workspace;
            case WsType.WorkspaceShortcut:
                var workspaceShortcut = new WorkspaceShortcut();
                serializer.Populate(shortcut.CreateReader(), workspaceShortcut);
                return workspaceShortcut;
            case WsType.Folder:
                // Folders are split on folder_type. The value "tab" in any letter case gives a
                // Tab, and anything else, including a missing field, gives a Folder.
                if (string.Equals(shortcut.Value<string>("folder_type"), "tab", StringComparison.InvariantCultureIgnoreCase))
                {
                    var tab = new Tab();
                    serializer.Populate(shortcut.CreateReader(), tab);
                    return tab;
                }
                else
                {
                    var folder = new Folder();
                    serializer.Populate(shortcut.CreateReader(), folder);
                    return folder;
                }
            case WsType.FolderShortcut:
                var folderShortcut = new FolderShortcut();
                serializer.Populate(shortcut.CreateReader(), folderShortcut);
                return folderShortcut;
            case WsType.Document:
                var document = new Document();
                serializer.Populate(shortcut.CreateReader(), document);
                return document;
            case WsType.DocumentShortcut:
                var documentShortcut = new DocumentShortcut();
                serializer.Populate(shortcut.CreateReader(), documentShortcut);
                return documentShortcut;
            case WsType.Email:
                var email = new Email();
                serializer.Populate(shortcut.CreateReader(), email);
                return email;
        }

        // Reached for WsType members that have no case above. The loaded JSON is dropped and null
        // is returned.
        return null;
    }

    /// <summary>
    /// Scans T's member names and returns the first whose EnumMember value equals str exactly,
    /// using ordinal, case-sensitive comparison. Single throws if a member checked before the match
    /// has no EnumMemberAttribute, so every member of T needs exactly one.
    /// </summary>
    private static T? ToNullableEnum<T>(string str) where T : struct
    {
        var type = typeof(T);
        foreach (var item in Enum.GetNames(type))
        {
            if (type.GetField(item)!.GetCustomAttributes(typeof(EnumMemberAttribute), true).Cast<EnumMemberAttribute>().Single().Value == str)
            {
                return (T)Enum.Parse(type, item);
            }
        }

        return null;
    }
}
