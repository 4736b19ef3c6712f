// Stand-in for the Therefore client's COM library (Therefore.API): the server connection, answered from the stand-in
// store (Store.cs) the client is configured for.
using System.Collections;
using System.Runtime.InteropServices;
using Therefore.API.StandIn;

namespace Therefore.API
{
    /// <summary>Enumeration over a COM collection.</summary>
    public interface ITheEnumerable : IEnumerable
    {
    }

    public class TheServer : ITheServer
    {
        private ThereforeStore _store;

        internal string User { get; private set; }

        internal ThereforeStore Store => _store ?? throw new COMException("Not connected to the Therefore server.", unchecked((int)0x80040002));

        public bool Connected => _store != null;

        /// <summary>Connects as the current login (the account running the client).</summary>
        public void Connect(TheClientType nType) => Connect(nType, Environment.UserName, null);

        public void Connect(TheClientType nType, string strUser, string strPwd)
        {
            var store = ThereforeStore.Configured();
            var user = store.Read(s => s.Users.FirstOrDefault(u => string.Equals(u.Name, strUser, StringComparison.OrdinalIgnoreCase)));
            // A named logon needs its password; the current login is trusted as the operating system signed it in.
            if (user == null || (strPwd != null && user.Password != strPwd))
            {
                throw new COMException($"Logon failed for user '{strUser}'. The user name or password is incorrect.", unchecked((int)0x8004000A));
            }
            _store = store;
            User = user.Name;
        }

        public void Disconnect(bool bSuppressException)
        {
            if (_store == null && !bSuppressException)
            {
                throw new COMException("Not connected to the Therefore server.", unchecked((int)0x80040002));
            }
            _store = null;
            User = null;
        }

        /// <summary>
        /// nPerm is ignored in this stub, which lists every category in the store; the Therefore
        /// server lists only the categories the logged-on user holds that permission for.
        /// </summary>
        public TheFolderItemList GetCategories(ThePermissionType nPerm) =>
            new(Store.Read(s => s.Categories.Select(c => new TheFolderItem(c.Name, c.No)).ToList()));

        public void GetObjects(TheObjectType nType, ThePermissionType nPerm, TheGetObjectFlags nFlags, out TheFolderItemList ppWorkflowList, out TheFolderList ppFolderList)
        {
            ppWorkflowList = nType switch
            {
                TheObjectType.CaseDefinition => new(Store.Read(s => s.CaseDefinitions.Select(c => new TheFolderItem(c.Name, c.No)).ToList())),
                TheObjectType.CategoryObject => GetCategories(nPerm),
                _ => new(new List<TheFolderItem>()),
            };
            // The stand-in server keeps its objects in no folders.
            ppFolderList = new TheFolderList();
        }

        /// <summary>
        /// Always throws in this stub, where the Therefore client opens its category selection
        /// dialog and returns the category picked.
        /// </summary>
        public int ShowCategorySelectionDialog(ThePermissionType nRequiredPermissions, int nInitialSelection, out string pstrSelectedCategoryName) =>
            throw new NotSupportedException("The category selection dialog needs the Therefore client's desktop.");

        /// <summary>
        /// Always throws in this stub, where the Therefore client opens its case definition
        /// selection dialog.
        /// </summary>
        public int ShowCaseDefinitionSelectionDialog() =>
            throw new NotSupportedException("The case definition selection dialog needs the Therefore client's desktop.");
    }

    public class TheFolderItem
    {
        public TheFolderItem(string name, int id)
        {
            Name = name;
            ID = id;
        }

        public string Name { get; }

        public int ID { get; }
    }

    public class TheFolderItemList : ITheEnumerable
    {
        private readonly List<TheFolderItem> _items;

        internal TheFolderItemList(List<TheFolderItem> items) => _items = items;

        public int Count => _items.Count;

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class TheFolderList : ITheEnumerable
    {
        public IEnumerator GetEnumerator() => Enumerable.Empty<object>().GetEnumerator();
    }

    public class TheIntArray : ITheEnumerable
    {
        private readonly List<int> _items = new();

        public void Add(int nValue) => _items.Add(nValue);

        public int Count => _items.Count;

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
