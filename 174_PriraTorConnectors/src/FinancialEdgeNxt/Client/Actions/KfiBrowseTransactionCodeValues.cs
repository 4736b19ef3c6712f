/*
 * Defines a KFI field whose values are the values of one transaction code, which the settings pick
 * by name. SettingDefinitions registers a browsable name setting and a list checkbox, and browsing
 * the name opens a chooser of transaction code names from the accounts payable client.
 * GetFieldValues and ShowBrowseDialog each open a client and resolve the configured name through
 * ResolveTransactionCode. They then fetch that code's values and sort them: the first fills
 * display_values, and the second lets the user pick one. An HTTP 401 maps to CredentialsFailed,
 * and other errors map to TransactionFailed.
 */
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    internal class KfiBrowseTransactionCodeValues : IKfiBrowse
    {
        /// <summary>
        /// Setting id for the transaction code name. Its value may hold placeholders, which
        /// ResolveTransactionCode expands before matching.
        /// </summary>
        private const string TRANSACTION_CODE = "TransactionCode";
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private readonly Connector _connector;

        public KfiBrowseTransactionCodeValues(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers both settings and subscribes OnBrowseKfiFieldSetting so that the name
        /// setting's browse button opens a chooser; always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddBrowseSetting(TRANSACTION_CODE, "Transaction Code", "The transaction code to query.");
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display as drop down list");
            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

            return true;
        }

        /// <summary>
        /// Receives browse events for every setting, but only TRANSACTION_CODE reacts; other
        /// settings leave e unchanged. On OK the chosen name becomes the new value. Closing without
        /// OK, or any exception, sets e.Cancel so the old value stays.
        /// </summary>
        private void OnBrowseKfiFieldSetting(object? sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var setting_name = e.CurrentSetting.Id;

                if (setting_name == TRANSACTION_CODE)
                {
                    using (var client = _connector.CreateAccountsPayableClient(e.Context, e.ConnectionSettings))
                    {
                        // Names are sorted with the default string order, while the values in the
                        // other methods use NaturalComparer.
                        var items = CachedLookups.GetTransactionCodes(client).Select(i => i.Name).OrderBy(name => name)
                            .ToList();
                        if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Transaction Codes", "", items, null, out var selected_item, "",
                                e.Context.OwnerWindowHandle) == ActionResult.OK)
                        {
                            e.NewValue = selected_item;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseKfiFieldSetting Ex: " + ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Neither value method writes to hidden_values, so this always reports false.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.OK;
        }

        /// <summary>
        /// Turns the configured name into a TransactionCode from the client's list. It returns
        /// false with a user error when the expanded name is null or empty or when no code matches.
        /// Matching ignores case under the current culture, so "fund" and "FUND" find the same
        /// code; with duplicate names, the first in list order wins.
        /// </summary>
        private bool ResolveTransactionCode(IContext context, ISettings kfi_field_settings, PriraTor.Connectors.FinancialEdgeNxt.SkyApi.AccountsPayableClient client, out TransactionCode transaction_code)
        {
            transaction_code = null;
            var transaction_code_name = context.ReplacePlaceholders(kfi_field_settings[TRANSACTION_CODE].Value);

            if (String.IsNullOrEmpty(transaction_code_name))
            {
                context.Logger.LogWarning("Transaction Code name is required to browse values.");
                context.LogUserErrorMessage("Transaction Code name is required to browse values.");
                return false;
            }

            context.Logger.LogInformation("Getting transaction codes");
            var transaction_codes = CachedLookups.GetTransactionCodes(client);
            transaction_code = transaction_codes.FirstOrDefault(i => String.Equals(i.Name, transaction_code_name, StringComparison.CurrentCultureIgnoreCase));
            if (transaction_code == null)
            {
                context.Logger.LogWarning($"Could not find Transaction Code '{transaction_code_name}'.");
                context.LogUserErrorMessage($"Could not find Transaction Code '{transaction_code_name}'.");
                return false;
            }

            return true;
        }

        public ActionResult GetFieldValues(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values)
        {
            try
            {
                using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
                {
                    // A false result has already been logged and reported by
                    // ResolveTransactionCode, so only the result code is returned here.
                    if (!ResolveTransactionCode(context, kfi_field_settings, client,
                            out TransactionCode transaction_code))
                        return ActionResult.TransactionFailed;

                    context.Logger.LogInformation("Getting transaction code values list");
                    // A code whose TransactionCodeId is null is queried with 0.
                    var items = CachedLookups.GetTransactionCodeValues(transaction_code.TransactionCodeId ?? 0, client)
                        .Select(i => i.Value).OrderBy(value => value, new NaturalComparer()).ToList();

                    // The caller's list is cleared first, so afterwards it holds exactly these
                    // sorted values.
                    display_values.Clear();
                    display_values.AddRange(items);

                    return ActionResult.OK;
                }
            }
            catch (Blackbaud.SkyApi.HttpClientException hce) when (hce.StatusCode == 401)
            {
                context.Logger.LogWarning(hce, hce.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + hce.Message);
                return ActionResult.CredentialsFailed;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.TransactionFailed;
            }

        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // The checkbox alone decides the field kind: checked gives List, unchecked gives Text.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.List : KfiFieldTypes.Text;
            return ActionResult.OK;
        }

        /// <summary>
        /// Does the same lookup as GetFieldValues, but shows the values in a chooser titled with
        /// the code's name and preselects the first current display value, if any. On OK,
        /// display_values is replaced by the single choice. Otherwise the method returns Cancelled
        /// and leaves the list as it was.
        /// </summary>
        public ActionResult ShowBrowseDialog(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values)
        {
            try
            {
                using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
                {
                    if (!ResolveTransactionCode(context, kfi_field_settings, client,
                            out TransactionCode transaction_code))
                        return ActionResult.TransactionFailed;

                    context.Logger.LogInformation("Getting transaction code values");
                    var items = CachedLookups.GetTransactionCodeValues(transaction_code.TransactionCodeId ?? 0, client)
                        .Select(i => i.Value).OrderBy(value => value, new NaturalComparer()).ToList();

                    // FirstOrDefault gives null when display_values is empty, so the chooser then
                    // opens with nothing preselected.
                    var selected_item = display_values.FirstOrDefault();
                    if (context.GetService<IFormTools>().ShowChooseFromListForm(transaction_code.Name + " Values", "",
                            items, selected_item, out selected_item, null, context.OwnerWindowHandle) ==
                        ActionResult.OK)
                    {
                        display_values.Clear();
                        display_values.Add(selected_item);
                        return ActionResult.OK;
                    }

                    return ActionResult.Cancelled;
                }
            }
            catch (Blackbaud.SkyApi.HttpClientException hce) when (hce.StatusCode == 401)
            {
                context.Logger.LogWarning(hce, hce.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + hce.Message);
                return ActionResult.CredentialsFailed;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.TransactionFailed;
            }
        }

        private class LookupItem
        {
            public string DisplayValue { get; set; }
            public string HiddenValue { get; set; }
        }
    }
}
