using PriraTor.Connectors.Therefore.Library.COM.Extensions;
using PriraTor.Connectors.Therefore.Library.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using TH = Therefore.API;

namespace PriraTor.Connectors.Therefore.Library.COM
{
    /// <summary>
    /// Wraps one category of the server, giving field lookup and keyword read and add for its
    /// dropdown fields.
    /// </summary>
    public class CategoryClient : ICategoryClient
    {
        private readonly ILogger _logger;
        private readonly IThereforeClient _client;
        private readonly TH.TheServer _server;
        private readonly TH.TheCategory _category;

        internal CategoryClient(
            ILogger logger,
            IThereforeClient client,
            TH.TheServer server,
            TH.TheCategory category)
        {
            _logger = logger;
            _client = client;
            _server = server;
            _category = category;
        }

        public string Name
        {
            get { return _category.Name; }
        }

        public int Id
        {
            get { return _category.CtgryNo; }
        }

        public bool FullTextEnabled
        {
            get { return _category.IsFulltextEnabled; }
        }

        public CategoryField GetFieldByFieldNumber(int field_number)
        {
            _logger.LogInformation($"Getting field by number '{field_number}'");
            return _category.GetFieldByFieldNo(field_number).MakeCategoryField(this);
        }

        public CategoryField GetFieldByColumnName(string column_name)
        {
            _logger.LogInformation("Getting field by column name '" + column_name + "'");
            return _category.GetFieldByColName(column_name).MakeCategoryField(this);
        }

        public CategoryField GetFieldByIndex(int field_index)
        {
            _logger.LogInformation($"Getting field by index '{field_index}'");
            return _category.GetFieldByIndex(field_index).MakeCategoryField(this);
        }

        public List<CategoryField> GetFields()
        {
            return GetFields(_category)
                .Select(field => field.MakeCategoryField(this))
                .ToList();
        }

        /// <summary>
        /// Matches a table field by caption, ignoring case. Returns null when none matches; the
        /// exception is raised only when reading the fields fails.
        /// </summary>
        public static TH.TheCategoryField GetTableField(TH.TheCategory category, string caption)
        {
            try
            {
                return GetFields(category).FirstOrDefault(field =>
                    field.FieldType == TH.TheCategoryFieldType.TableField &&
                    string.Equals(field.Caption, caption, StringComparison.CurrentCultureIgnoreCase));
            }
            catch
            {
                throw new Exception($"Unable to find table field '{caption}'");
            }
        }

        internal static List<TH.TheCategoryField> GetFields(TH.TheCategory category)
        {
            var fields = new List<TH.TheCategoryField>();

            // Fields are read by index in order, from 0 to FieldCount - 1.
            for (int i = 0; i < category.FieldCount; i++)
            {
                fields.Add(category.GetFieldByIndex(i));
            }

            return fields;
        }

        public List<Keyword> GetKeywords(CategoryField field)
        {
            return GetKeywords(_logger, _client, _server, _category, (TH.TheCategoryField)field.Source);
        }

        internal static List<Keyword> GetKeywords(
            ILogger logger,
            IThereforeClient client,
            TH.TheServer server,
            TH.TheCategory category,
            TH.TheCategoryField field)
        {
            logger.LogInformation($"Getting keywords for field no '{field.FieldNo}', type no = '{field.TypeNo}'");

            // Cannot user new TH.TheKeywordDictionary() as it seems to cause issues when over multiple desktop users
            // as it is impersonating users behind the scenes, normale a call to TheServer.Connect() would be used 
            // instead to force an impersonation
            var keyword_dict =
                (TH.TheKeywordDictionary)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("E02019CD-62E5-4779-91FA-FF6D0B6A9475")));
            keyword_dict.LoadByTypeNo(field.TypeNo, server);

            var keywords = new List<Keyword>();

            foreach (TH.TheKeyword k in keyword_dict)
            {
                if (k.Deactivated == false)
                {
                    keywords.Add(new Keyword(k.Name, k.ID));
                }
            }

            return keywords;
        }

        /// <summary>
        /// Adds a keyword to the field's dictionary, saves it, then reloads the dictionary to learn
        /// the identifier given to the new keyword by the server.
        /// </summary>
        internal static Keyword CreateKeyword(
            ILogger logger,
            IThereforeClient client,
            TH.TheServer server,
            TH.TheCategory category,
            TH.TheCategoryField field,
            string keyword_name)
        {
            logger.LogInformation($"Getting keywords for field no '{field.FieldNo}', type no = '{field.TypeNo}'");

            // Cannot user new TH.TheKeywordDictionary() as it seems to cause issues when over multiple desktop users
            // as it is impersonating users behind the scenes, normale a call to TheServer.Connect() would be used 
            // instead to force an impersonation
            var keyword_dict =
                (TH.TheKeywordDictionary)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("E02019CD-62E5-4779-91FA-FF6D0B6A9475")));
            // Loads the current entries so the save below writes them back together with the new
            // keyword.
            keyword_dict.LoadByTypeNo(field.TypeNo, server);


            logger.LogInformation("Adding keyword '" + keyword_name + "' to dictionary");
            {
                // Cannot user new TH.TheKeyword() as it seems to cause issues when over multiple desktop users
                // as it is impersonating users behind the scenes, normale a call to TheServer.Connect() would be used 
                // instead to force an impersonation
                var keyword = (TH.TheKeyword)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("4AE4641F-B4E1-424D-BF19-D5FB9D11D961")));

                keyword.Name = keyword_name;
                keyword_dict.Add(keyword);
            }

            logger.LogInformation("Saving changes to keyword dictionary");
            // The new keyword gets its identifier only on save, hence the fresh load that follows.
            keyword_dict.SaveChanges(server);

            // Cannot user new TH.TheKeywordDictionary() as it seems to cause issues when over multiple desktop users
            // as it is impersonating users behind the scenes, normale a call to TheServer.Connect() would be used 
            // instead to force an impersonation
            var keyword_dict_after_save =
                (TH.TheKeywordDictionary)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("E02019CD-62E5-4779-91FA-FF6D0B6A9475")));
            // A separate, newly loaded dictionary is read so the result reflects what the server
            // stored.
            keyword_dict_after_save.LoadByTypeNo(field.TypeNo, server);

            foreach (TH.TheKeyword k in keyword_dict_after_save)
            {
                // Case-insensitive and first match wins, so an existing keyword differing only in
                // case, or deactivated, may be returned in place of the new one.
                if (string.Equals(k.Name, keyword_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return new Keyword(k.Name, k.ID);
                }
            }

            // Reached when the saved name cannot be found on reload.
            throw new Exception("Could not find keyword '" + keyword_name + "' after save");
        }
    }
}
