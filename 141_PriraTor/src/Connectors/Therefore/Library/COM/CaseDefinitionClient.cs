/*
 * Exposes one case definition from the Therefore API through the ICategoryClient interface,
 * reading its name, number and full-text flag from the wrapped COM object on each access. Field
 * lookups by number, column name or index go straight to the case definition. MakeCategoryField
 * turns each result into a CategoryField model, with this client passed as its parent, so a
 * field's own GetKeywords call comes back here. Keyword lookup loads the keyword dictionary for
 * the field's type number and returns only the active entries.
 */
using PriraTor.Connectors.Therefore.Library.COM.Extensions;
using PriraTor.Connectors.Therefore.Library.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using TH = Therefore.API;

namespace PriraTor.Connectors.Therefore.Library.COM
{
    public class CaseDefinitionClient : ICategoryClient
    {
        private readonly ILogger _logger;
        private readonly IThereforeClient _client;
        /// <summary>
        /// Passed to the keyword dictionary when it loads, so keywords are read from this server.
        /// </summary>
        private readonly TH.TheServer _server;
        private readonly TH.TheCaseDefinition _caseDefinition;

        internal CaseDefinitionClient(
            ILogger logger,
            IThereforeClient client,
            TH.TheServer server,
            TH.TheCaseDefinition case_definition)
        {
            _logger = logger;
            _client = client;
            _server = server;
            _caseDefinition = case_definition;
        }

        public string Name
        {
            get { return _caseDefinition.Name; }
        }

        public int Id
        {
            get { return _caseDefinition.CaseDefinitionNo; }
        }

        public bool FullTextEnabled
        {
            get { return _caseDefinition.IsFulltextEnabled; }
        }

        public CategoryField GetFieldByFieldNumber(int field_number)
        {
            _logger.LogInformation($"Getting field by number '{field_number}'");
            // The lookup is made on the live case definition each time; nothing is cached in this
            // client.
            return _caseDefinition.GetFieldByFieldNo(field_number).MakeCategoryField(this);
        }

        public CategoryField GetFieldByColumnName(string column_name)
        {
            _logger.LogInformation("Getting field by column name '" + column_name + "'");
            return _caseDefinition.GetFieldByColName(column_name).MakeCategoryField(this);
        }

        public CategoryField GetFieldByIndex(int field_index)
        {
            _logger.LogInformation($"Getting field by index '{field_index}'");
            return _caseDefinition.GetFieldByIndex(field_index).MakeCategoryField(this);
        }

        public List<CategoryField> GetFields()
        {
            return GetFields(_caseDefinition)
                .Select(field => field.MakeCategoryField(this))
                .ToList();
        }

        /// <summary>
        /// Walks indexes 0 to FieldCount - 1, so a case definition with no fields yields an empty
        /// list; it is static so it works on a bare COM object without a client instance.
        /// </summary>
        internal static List<TH.TheCategoryField> GetFields(TH.TheCaseDefinition case_definition)
        {
            var fields = new List<TH.TheCategoryField>();

            for (int i = 0; i < case_definition.FieldCount; i++)
            {
                fields.Add(case_definition.GetFieldByIndex(i));
            }

            return fields;
        }

        public List<Keyword> GetKeywords(CategoryField field)
        {
            // Source must hold the COM field object the model was made from; any other object
            // makes this cast throw InvalidCastException.
            return GetKeywords(_server, _caseDefinition, (TH.TheCategoryField)field.Source);
        }

        internal static List<Keyword> GetKeywords(
            TH.TheServer server,
            TH.TheCaseDefinition case_definition,
            TH.TheCategoryField field)
        {
            // Cannot user new TH.TheKeywordDictionary() as it seems to cause issues when over multiple desktop users
            // as it is impersonating users behind the scenes, normale a call to TheServer.Connect() would be used 
            // instead to force an impersonation
            var keyword_dict =
                (TH.TheKeywordDictionary)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("E02019CD-62E5-4779-91FA-FF6D0B6A9475")));
            // The dictionary is chosen by the field's type number, so fields that share a type
            // number get the same keyword list.
            keyword_dict.LoadByTypeNo(field.TypeNo, server);

            var keywords = new List<Keyword>();

            foreach (TH.TheKeyword k in keyword_dict)
            {
                // Deactivated keywords are left out, so an empty dictionary, or one holding only
                // deactivated entries, gives an empty list.
                if(k.Deactivated == false)
                {
                    keywords.Add(new Keyword(k.Name, k.ID));
                }
            }

            return keywords;
        }
    }
}
