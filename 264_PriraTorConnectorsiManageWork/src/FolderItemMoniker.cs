/*
 * Encodes a reference to a browsable item (its type, object id and optional client id) as
 * query-string-like text, and parses that text back. Serialise and Deserialise share _typeMap,
 * which gives the name written for each type, so a round trip restores the same type, object id
 * and client id, except that a null object id comes back empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.iManageWork;

/// <summary>
/// Represents an item of clickable internal data.
/// </summary>
internal class FolderItemMoniker
{
	public FolderItemTypes Type { get; set; }

	public string ObjectId { get; set; }

	public string? ClientId { get; set; }

	public FolderItemMoniker()
	{
    }

	public FolderItemMoniker( FolderItemTypes type, string object_id )
	{
		this.Type = type;
		this.ObjectId = object_id;
	}

    /// <summary>
    /// Serialise throws KeyNotFoundException for any type missing from this map, and Deserialise
    /// accepts only these 13 names. FavouritesTab is written as "Favourites", not under its enum
    /// name.
    /// </summary>
    private static readonly Dictionary<FolderItemTypes, string> _typeMap = new Dictionary<FolderItemTypes, string>
    {
        { FolderItemTypes.Client,           "Client" },
        { FolderItemTypes.ClientsTab,       "ClientsTab" },
        { FolderItemTypes.Document,         "Document" },
        { FolderItemTypes.FavouritesTab,    "Favourites" },
        { FolderItemTypes.Folder,           "Folder" },
        { FolderItemTypes.Matter,           "Matter" },
        { FolderItemTypes.MattersTab,       "MattersTab" },
        { FolderItemTypes.RecentClientsTab, "RecentClientsTab" },
        { FolderItemTypes.RecentMattersTab, "RecentMattersTab" },
        { FolderItemTypes.MyMattersTab,     "MyMattersTab" },
        { FolderItemTypes.Tab,              "Tab" },
        { FolderItemTypes.Workspace,        "Workspace" },
        { FolderItemTypes.ServerRoot,       "ServerRoot" }
    };

    /// <summary>
    /// Serialise the data to a string.
    /// </summary>
    public string Serialise()
    {
        // Values are escaped with EscapeDataString so that '&' or '=' inside them cannot break
        // parsing; for example, a Document with ObjectId "a&b" gives
        // "type=Document&objectid=a%26b".
        var type_name = System.Uri.EscapeDataString( _typeMap[this.Type] );
        var object_id = System.Uri.EscapeDataString( this.ObjectId ?? "" );
        var result = "type=" + type_name + "&objectid=" + object_id;

        // The clientid pair is appended only for a non-empty ClientId.
        if ( !string.IsNullOrEmpty( this.ClientId) )
			result = result + "&clientid=" + System.Uri.EscapeDataString( this.ClientId );

		return result;
	}

    /// <summary>
    /// Deserialise the data from the specified string.
    /// </summary>
    public static FolderItemMoniker DeserialiseOrNull(string moniker_string)
	{
		// Null or empty input returns null instead of a moniker.
		if ( string.IsNullOrEmpty( moniker_string ) )
			return null;
        else
			return FolderItemMoniker.Deserialise( moniker_string );
    }

    /// <summary>
    /// Deserialise the data from the specified string.
    /// </summary>
    public static FolderItemMoniker Deserialise( string moniker_string )
	{
        FolderItemMoniker moniker = new FolderItemMoniker();

		// Each '&'-separated pair must contain '=', or name[1] throws. Unknown names are ignored,
		// a repeated name keeps its last value, and a missing type leaves the enum's default
		// value.
		var bits = moniker_string.Split( new[] { '&' }, StringSplitOptions.RemoveEmptyEntries );

		foreach ( var bit in bits )
		{
			var name = bit.Split( '=' );
			var param = name[0];
			var value = System.Uri.UnescapeDataString( name[1] );

			switch ( param )
			{
				case "type":
					moniker.Type = NodeTypeFromName( value );
					break;
				case "objectid":
					moniker.ObjectId = value;
					break;
				case "clientid":
					moniker.ClientId = value;
					break;
			}
		}

		return moniker;
	}

	/// <summary>
	/// Map a node type from its long string name to the correct enum instance.
	/// </summary>
	private static FolderItemTypes NodeTypeFromName( string name )
	{
		// The name must match a map value exactly, since ContainsValue uses the default ordinal
		// string comparison; otherwise this throws. The reverse lookup then scans the entries for
		// the matching key.
		if ( !_typeMap.ContainsValue( name ) )
			throw new Exception( "Invalid item type: " + name );

		return _typeMap.First(i => string.Equals(i.Value, name, StringComparison.OrdinalIgnoreCase)).Key;
	}
}
