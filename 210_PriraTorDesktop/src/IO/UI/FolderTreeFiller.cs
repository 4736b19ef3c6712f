/*
 * Walks the subfolders of a root folder on a background task, counting in each one the files whose
 * names match a wildcard pattern. Each folder is reported as a FolderTreeNode through a NodeAdder
 * callback. Folders are visited in name order, each before its own subfolders, which are walked
 * only when all subfolders are requested. A null node is sent once the top-level loop completes,
 * marking the end of the walk. Cancel signals the token and waits briefly for the task.
 */
using System.IO;
using System.Text.RegularExpressions;
using PriraTor.Core.IO;

namespace PriraTor.Desktop.IO.UI
{
    internal class FolderTreeFiller : IFolderTreeFiller
    {
        private readonly string _rootPath;
        private bool _includeSubfolders;
        private readonly Regex _filenameRegex;
        private Task? _task;
        private readonly CancellationTokenSource _taskCanceller = new();

        public FolderTreeFiller(string root_path, bool include_all_subfolders, string filename_patterns)
        {
            _rootPath = root_path;
            _includeSubfolders = include_all_subfolders;
            _filenameRegex = FileSystemUtil.WildcardToRegex(filename_patterns, true);
        }

        public bool Fill(NodeAdder adder_callback)
        {
            var started = false;
            DirectoryInfo root_dir = new(_rootPath);
            // When the root folder does not exist nothing starts, the callback is never called and
            // false is returned.
            if(root_dir.Exists)
            {
                _task = new Task(() => Walk(root_dir, 
                                            string.Empty, 
                                            adder_callback,
                                            _taskCanceller.Token),
                                        _taskCanceller.Token,
                                        TaskCreationOptions.AttachedToParent);
                _task.Start();
                started = true;
            }
            return started;
        }

        public void Cancel()
        {
            _taskCanceller.Cancel();
            // Waits at most 1.5 seconds; the walk only notices cancellation between folders.
            _task?.Wait(1500);
        }

        private void Walk(DirectoryInfo dir, string parent_id, NodeAdder callback, CancellationToken token)
        {
            // Only direct subfolders are listed here, and depth comes from the recursion below. A
            // walk cancelled in the top-level loop returns before sending the null end marker.
            foreach(var subdir in dir.GetDirectories().OrderBy(d => d.Name).ToArray())
            {
                if(token.IsCancellationRequested)
                {
                    return;
                }

                // The parent's NodeID, empty for top-level folders, lets the receiver rebuild the
                // tree.
                FolderTreeNode node = new(subdir.FullName, Count(subdir), parent_id);
                callback(node);
                if(_includeSubfolders)
                {
                    Walk(subdir, node.NodeID, callback, token);
                }
            }
            
            if(string.IsNullOrEmpty(parent_id))
            {
                callback(null);
            }
        }

        private int Count(DirectoryInfo dir)
        {
            // Counts only files directly inside the folder, not those in its subfolders.
            return dir.EnumerateFiles().Count(file => _filenameRegex.IsMatch(file.Name));
        }
    }

    /// <summary>
    /// The file count is fixed at construction, and NodeID is a fresh GUID string for each node.
    /// </summary>
    internal class FolderTreeNode : IFolderTreeNode
    {
        private readonly DirectoryInfo _dir;
        public string FolderPath => _dir.FullName;
        public string FolderName => _dir.Name;
        public string NodeID { get; }               // needed when adding sub-nodes
        public string ParentID { get; }             // needed when added this node
        public int FileCount { get; }
        public bool IsEmpty => FileCount == 0;

        public FolderTreeNode(string path, int file_count, string parent_id)
        {
            _dir = new DirectoryInfo(path);
            FileCount = file_count;
            NodeID = Guid.NewGuid().ToString();
            ParentID = parent_id;
        }
    }
}
