namespace PriraTor.Connectors.AzureBlobStorage;

/// <summary>
/// Represents the name of a BLOB, could be complete with virtual folders
/// </summary>
internal class BlobName
{
    /// <summary>
    /// The BLOB name separator designed to emulate virtual folders
    /// </summary>
    public const char DIRECTORY_SEPARATOR = '/';

    private readonly string _name;

    /// <summary>
    /// Initialises an Instance of the <see cref="BlobName"/> class
    /// </summary>
    /// <param name="name">The name of the BLOB</param>
    /// <exception cref="ArgumentNullException">Thrown when the name is null</exception>
    public BlobName(string name)
    {
        // An empty name is allowed and means the container root.
        _name = name ?? throw new ArgumentNullException(nameof(name));
    }

    /// <summary>
    /// Gets a value indicating whether the name is blank
    /// </summary>
    public bool IsEmpty => _name.Length == 0;

    /// <summary>
    /// Returns a new instance that leading directory chars removed
    /// </summary>
    /// <returns>A new instance</returns>
    public BlobName TrimLeadingDirectorySeparator()
    {
        return new BlobName(_name.TrimStart(DIRECTORY_SEPARATOR));
    }

    /// <summary>
    /// Returns a new instance that has a trailing directory char
    /// </summary>
    /// <returns>A new instance</returns>
    public BlobName EnsureTerminatingDirectorySeparator()
    {
        // An empty name stays empty so that it still means the root and does not become "/".
        if (_name.Length > 0 && _name.Last() != DIRECTORY_SEPARATOR)
        {
            return new BlobName(_name + DIRECTORY_SEPARATOR);
        }

        return this;
    }

    /// <summary>
    /// Appends the specified name after a directory separator
    /// </summary>
    /// <param name="name">The name to append</param>
    /// <returns>A new instance</returns>
    public BlobName Append(BlobName name)
    {
        var text = _name;
        if (text.Length > 0 && text.Last() != DIRECTORY_SEPARATOR)
        {
            text += DIRECTORY_SEPARATOR;
        }

        var right = name.TrimLeadingDirectorySeparator();

        // Joins with one separator: "a" plus "/b" gives "a/b", and an empty left side gives just
        // "b".
        return new BlobName(text + (string)right);
    }

    public string LastPart()
    {
        // A name ending in a separator gives an empty string; LastDirectoryPart trims it first, so
        // "a/b/" gives "b".
        return _name.Split(DIRECTORY_SEPARATOR).Last();
    }

    public string LastDirectoryPart()
    {
        return _name.TrimEnd(DIRECTORY_SEPARATOR).Split(DIRECTORY_SEPARATOR).Last();
    }

    public static implicit operator string(BlobName input)
    {
        return input._name;
    }

    public static implicit operator BlobName(string input)
    {
        // A null string throws here because of the constructor check.
        return new BlobName(input);
    }

    public override string ToString()
    {
        return _name;
    }
}
