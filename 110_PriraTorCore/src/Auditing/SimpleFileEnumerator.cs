/*
 * Lists files under a root folder, descending depth-first through subfolders up to a maximum
 * depth. The folder list is built eagerly in pre-order, with subfolders sorted by creation time.
 * Files are then read lazily, folder by folder, each folder's files also sorted by creation time.
 */
namespace PriraTor.Core.Auditing;

public class SimpleFileEnumerator
{
    /// <summary>
    /// A value of -1 means no limit, and 0 keeps only the root.
    /// </summary>
    private readonly int _maxDepth;
    
    private DirectoryInfo? _rootInfo;

    public string RootFolder
    {
        get => _rootFolder;
        // A missing or empty path clears _rootInfo, so enumeration then yields nothing.
        set
        {
            _rootFolder = value;

            if( !string.IsNullOrEmpty( _rootFolder ) && Directory.Exists( _rootFolder ) )
            {
                _rootInfo = new DirectoryInfo( _rootFolder );
            }
            else
            {
                _rootInfo = null;
            }
        }
    }

    private string _rootFolder = string.Empty;

    public SimpleFileEnumerator( string root_folder, int max_depth = -1 )
    {
        // Assigned through the property so the root DirectoryInfo is resolved now.
        RootFolder = root_folder;
        _maxDepth = max_depth;
    }

    /// <summary>
    /// Existence is checked again at call time, since the folder may have gone after RootFolder was
    /// set.
    /// </summary>
    public IEnumerable<FileInfo> EnumerateFiles()
    {
        if( _rootInfo == null || !Directory.Exists( _rootInfo.FullName ) )
            return [];
        
        return EnumerateFolders().SelectMany(
            dir => dir.EnumerateFiles().OrderBy( file => file.CreationTime ) );
    }

    public List<DirectoryInfo> EnumerateFolders()
    {
        var directories = new List<DirectoryInfo>();
        
        if( _rootInfo != null && Directory.Exists( _rootInfo.FullName ) )
            EnumerateFolders( _rootInfo, 0, directories );
        
        return directories;
    }

    private void EnumerateFolders( DirectoryInfo directory_info, int level, List<DirectoryInfo> directories )
    {
        directories.Add( directory_info );

        // With a max depth of 2, the root is level 0, its children level 1 and grandchildren level
        // 2; grandchildren are added but not descended, since 2 < 2 fails. Any negative value
        // other than -1 stops after the root.
        if( _maxDepth == -1 || level < _maxDepth )
        {
            foreach( var sub_dir in directory_info.EnumerateDirectories().OrderBy( dir => dir.CreationTime ) )
            {
                EnumerateFolders( sub_dir, level + 1, directories );
            }
        }
    }
}
