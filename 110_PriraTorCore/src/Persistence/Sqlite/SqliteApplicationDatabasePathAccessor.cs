/*
 * Supplies the application database path as the file Application.db inside the common data folder,
 * reading the folder from the accessor each time Value is used.
 */
using PriraTor.Core.Common;
using PriraTor.IO;
using PriraTor.Persistence.Sqlite;

namespace PriraTor.Core.Persistence.Sqlite
{
    internal class SqliteApplicationDatabasePathAccessor : ISqliteApplicationDatabasePath
    {
        readonly ICommonDataFolderAccessor _commonDataFolderAccessor;

        public SqliteApplicationDatabasePathAccessor(ICommonDataFolderAccessor common_data_folder_accessor)
        {
            _commonDataFolderAccessor = common_data_folder_accessor;
        }

        public string Value => PathUtil.Combine(_commonDataFolderAccessor.CommonDataFolder, "Application.db");
    }
}
