using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using PriraTor.Connectors.MyobAccountRight.Library;

namespace PriraTor.Connectors.MyobAccountRight.Utils
{
    internal static class UploadHelper
    {
        /// <summary>
        /// Accepts a GUID or a display ID. Any text after " ||" is dropped before the lookup, so
        /// "ACT1 || Desc" searches for ACT1.
        /// </summary>
        public static Guid GetActivityUidFromFieldValue(
            ILogger logger, 
            ApiClient connection, 
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            Guid result;
            if (Guid.TryParse(field_value, out result))
            {
                return result;
            }

            // The optional space and everything from the first "||" onward are removed.
            var filter = Regex.Replace(field_value, " ?\\|\\|.+$", "");
            // Single quotes are doubled so that a value such as O'Brien stays inside the OData
            // string literal.
            var query = $"$top=1&$filter=DisplayID eq '{filter.Replace("'", "''")}'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing Activity Lookup: {0}", query);

            // lookup activities by display id (case sensitive)
            var matching_activity = connection.GetActivities(query, true, is_inactive: false, is_archived: true)
                            .FirstOrDefault();

            // the case insensitive comparison is done manually and can be slow
            // so only do it if there is no match found by casing snsitive search and try inactive records (bug reported)
            if (matching_activity == null)
            {
                // Repeated with inactive records included, since the first query excludes them.
                matching_activity = connection.GetActivities(query, true, is_inactive: true, is_archived: true)
                    .FirstOrDefault();
            }

            // if activity not found then throw exception
            if (matching_activity == null)
            {
                // A plain Exception is thrown; callers cannot tell this failure apart by type.
                throw new Exception($"Activity number not found: {field_value}");
            }

            logger.LogInformation("Found Activity: {0}", matching_activity.Name);

            return matching_activity.UID;
        }

        /// <summary>
        /// Matches the Number field exactly, with no "||" stripping and no retry that includes
        /// inactive records.
        /// </summary>
        public static Guid GetPurchaseOrderUidFromFieldValue(
            ILogger logger, 
            ApiClient connection, 
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            Guid result;
            if (Guid.TryParse(field_value, out result))
            {
                return result;
            }

            // No punctutation is stripped due to filters like Description can contain periods
            var query = $"$top=1&$filter=Number eq '{field_value.Replace("'", "''")}'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing purchase order lookup: {0}", query);

            // lookup items by number field
            var matching_item = connection.GetPurchaseOrders(query, false, false, false)
                            .FirstOrDefault();

            // if item not found then throw exception
            if (matching_item == null)
            {
                throw new Exception($"Purchase order number not found: {field_value}");
            }

            logger.LogInformation("Found purchase order: {0}", matching_item.UID);

            return matching_item.UID;
        }

        /// <summary>
        /// Same rules as the purchase order lookup, but against sales orders.
        /// </summary>
        public static Guid GetSalesOrderUidFromFieldValue(
            ILogger logger,
            ApiClient connection,
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            Guid result;
            if (Guid.TryParse(field_value, out result))
            {
                return result;
            }

            // No punctutation is stripped due to filters like Description can contain periods
            var query = $"$top=1&$filter=Number eq '{field_value.Replace("'", "''")}'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing sales order lookup: {0}", query);

            // lookup items by number field
            var matching_item = connection.GetSaleOrders(query, false, false, false)
                            .FirstOrDefault();

            // if item not found then throw exception
            if (matching_item == null)
            {
                throw new Exception($"Sales order number not found: {field_value}");
            }

            logger.LogInformation("Found sales order: {0}", matching_item.UID);

            return matching_item.UID;
        }

        /// <summary>
        /// Accounts match on DisplayID after "||" stripping, first among active records and then
        /// including inactive ones.
        /// </summary>
        public static Guid GetAccountUidFromFieldValue(
            ILogger logger, 
            ApiClient connection, 
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            Guid result;
            if (Guid.TryParse(field_value, out result))
            {
                return result;
            }

            var filter = Regex.Replace(field_value, " ?\\|\\|.+$", "");
            var query = $"$top=1&$filter=DisplayID eq '{filter.Replace("'", "''")}'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing Account Lookup: {0}", query);

            // lookup accounts by display id (case sensitive)
            var matching_account = connection.GetAccounts(query, true, is_inactive: false, is_archived: true)
                            .FirstOrDefault();

            // the case insensitive comparison is done manually and can be slow
            // so only do it if there is no match found by casing snsitive search and try inactive records (bug reported)
            if (matching_account == null)
            {
                matching_account = connection.GetAccounts(query, true, is_inactive: true, is_archived: true)
                    .FirstOrDefault();
            }

            // if account not found then throw exception
            if (matching_account == null)
            {
                throw new Exception($"Account number not found: {field_value}");
            }

            logger.LogInformation("Found Account: {0}", matching_account.Name);

            return matching_account.UID;
        }

        /// <summary>
        /// Items match on Number after "||" stripping, with the same inactive fallback.
        /// </summary>
        public static Guid GetItemUidFromFieldValue(
            ILogger logger, 
            ApiClient connection, 
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            Guid result;
            if (Guid.TryParse(field_value, out result))
            {
                return result;
            }

            var filter = Regex.Replace(field_value, " ?\\|\\|.+$", "");
            var query = $"$top=1&$filter=Number eq '{filter.Replace("'", "''")}'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing Item Lookup: {0}", query);

            // lookup items by number field
            var matching_item = connection.GetItems(query, true, is_inactive: false, is_archived: true)
                            .FirstOrDefault();

            // the case insensitive comparison is done manually and can be slow
            // so only do it if there is no match found by casing snsitive search and try inactive records (bug reported)
            if (matching_item == null)
            {
                matching_item = connection.GetItems(query, true, is_inactive: true, is_archived: true)
                    .FirstOrDefault();
            }

            // if account not found then throw exception
            if (matching_item == null)
            {
                throw new Exception($"Item not found: {field_value}");
            }

            logger.LogInformation("Found Item: {0}", matching_item.Name);

            return matching_item.UID;
        }

        /// <summary>
        /// Jobs match on Number after "||" stripping, with the same inactive fallback.
        /// </summary>
        public static Guid GetJobUidFromFieldValue(
            ILogger logger, 
            ApiClient connection, 
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            Guid result;
            if (Guid.TryParse(field_value, out result))
            {
                return result;
            }

            var filter = Regex.Replace(field_value, " ?\\|\\|.+$", "");
            var query = $"$top=1&$filter=Number eq '{filter.Replace("'", "''")}'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing Job Lookup: {0}", query);

            // lookup accounts by display id (case sensitive)
            var matching_account = connection.GetJobs(query, true, is_inactive: false, is_archived: true)
                            .FirstOrDefault();

            // the case insensitive comparison is done manually and can be slow
            // so only do it if there is no match found by casing snsitive search and try inactive records (bug reported)
            if (matching_account == null)
            {
                matching_account = connection.GetJobs(query, true, is_inactive: true, is_archived: true)
                    .FirstOrDefault();
            }

            // if account not found then throw exception
            if (matching_account == null)
            {
                throw new Exception($"Job number not found: {field_value}");
            }

            logger.LogInformation("Found Job: {0}", matching_account.Name);

            return matching_account.UID;
        }

        /// <summary>
        /// Tax codes match on Code exactly. The "||" suffix is not stripped, so "GST || Goods"
        /// finds nothing.
        /// </summary>
        public static Guid GetTaxCodeUidFromFieldValue(
            ILogger logger, 
            ApiClient connection, 
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            Guid result;
            if (Guid.TryParse(field_value, out result))
            {
                return result;
            }

            var query = $"$top=1&$filter=Code eq '{field_value.Replace("'", "''")}'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing Tax Code Lookup: {0}", query);

            // lookup items by number field
            var matching_item = connection.GetTaxCodes(query, true, is_inactive: false, is_archived: true)
                            .FirstOrDefault();

            // the case insensitive comparison is done manually and can be slow
            // so only do it if there is no match found by casing snsitive search and try inactive records (bug reported)
            if (matching_item == null)
            {
                matching_item = connection.GetTaxCodes(query, true, is_inactive: true, is_archived: true)
                    .FirstOrDefault();
            }

            // if account not found then throw exception
            if (matching_item == null)
            {
                throw new Exception($"Tax Code not found: {field_value}");
            }

            logger.LogInformation("Found Tax Code: {0}", matching_item.Code);

            return matching_item.UID;
        }

        /// <summary>
        /// Currencies match on Code without "||" stripping, with the same inactive fallback as the
        /// other lookups.
        /// </summary>
        public static Guid GetCurrenyUidFromFieldValue(
            ILogger logger, 
            ApiClient connection, 
            String field_value)
        {
            // if it parses to a Guid, then assume it's the GUID of the account
            if (Guid.TryParse(field_value, out Guid result))
            {
                return result;
            }

            // Quotes are doubled the same way as in the other lookups, using concatenation instead
            // of interpolation.
            String query = "$top=1&$filter=Code eq '" + field_value.Replace("'", "''") + "'";

            // look up the account first if it's not an account UID
            logger.LogInformation("Executing Tax Code Lookup: {0}", query);

            // lookup items by number field
            Currency matching_item = connection.GetCurrencies(query, true, is_inactive: false, is_archived: true)
                            .FirstOrDefault();

            // the case insensitive comparison is done manually and can be slow
            // so only do it if there is no match found by casing snsitive search and try inactive records (bug reported)
            if (matching_item == null)
            {
                matching_item = connection.GetCurrencies(query, true, is_inactive: true, is_archived: true)
                    .FirstOrDefault();
            }

            // if account not found then throw exception
            if (matching_item == null)
            {
                throw new Exception("Currency Code not found: " + field_value);
            }

            logger.LogInformation($"Found Currency Code: {matching_item.Code}");

            return matching_item.UID;
        }
    }
}
