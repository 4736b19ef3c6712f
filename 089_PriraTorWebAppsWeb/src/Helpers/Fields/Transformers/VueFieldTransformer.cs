/*
 * For each validation and visibility rule on a field's Vue model, collects the ids of the other
 * fields the rule depends on, keyed by rule id. Comparison rules use field ids directly or the
 * placeholders found in their strings. Query rules use the placeholders in the matching connection
 * data query from settings. Connector rules use the placeholders in their setting values. The
 * results are written into FieldValidationRelatedFields and FieldVisibilityRelatedFields on the
 * same Vue model.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Administration.Visibility.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Extensions;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.Transformers
{
    public class VueFieldTransformer
    {
        private readonly ILifetimeScope _scope;
        /// <summary>
        /// Holds the connection data queries that query rules refer to by id.
        /// </summary>
        private readonly SettingsModel _settings;

        public VueFieldTransformer(
            ILifetimeScope scope,
            SettingsModel settings)
        {
            _scope = scope;
            _settings = settings;
        }

        public void Transform(ItemMetaDataField imf, IFilterContext filterContext = null)
        {
            // Entries without a Vue model, such as connector search entries, have nothing to
            // transform.
            if (imf.Vue == null)
            {
                return;
            }

            // A missing settings object or rule list yields an empty sequence, so the loop does
            // not run.
            foreach (var rule in imf.Vue?.FieldValidationSettings?.Rules ?? [])
            {
                if (rule is ComparisonFieldValidation compRule)
                {
                    var relatedFields = new List<string>();

                    // Each check contributes both its input and its target: a field id is taken as
                    // is, otherwise every placeholder in the string is added, so an input field id
                    // A and a target string with placeholders B and C give [A, B, C]; duplicates
                    // are kept here.
                    foreach (var comparisonRule in compRule.ComparisonChecks)
                    {
                        if (comparisonRule.InputIsFieldId)
                        {
                            relatedFields.Add(comparisonRule.Input);
                        }
                        else
                        {
                            var found = comparisonRule.Input.GetPlaceholdersInString();
                            relatedFields.AddRange(found);
                        }

                        if (comparisonRule.TargetIsFieldId)
                        {
                            relatedFields.Add(comparisonRule.Target);
                        }
                        else
                        {
                            var found = comparisonRule.Target.GetPlaceholdersInString();
                            relatedFields.AddRange(found);
                        }
                    }

                    imf.Vue.FieldValidationRelatedFields.Add(rule.Id, relatedFields);
                }
                else if (rule is QueryFieldValidation queryRule)
                {
                    // The first query with a matching id is used; an unknown id or empty query
                    // text skips the rule and leaves no entry for it.
                    var query = _settings.ConnectionDataQueries.Where(y => y.Id == queryRule.DataQueryId)
                        .FirstOrDefault();

                    if (query == null || string.IsNullOrEmpty(query.Query))
                    {
                        continue;
                    }

                    imf.Vue.FieldValidationRelatedFields.Add(rule.Id,
                        query.Query.GetPlaceholdersInString().ToList());
                }
                else if (rule is ConnectorFieldValidation connectorRule)
                {
                    var found = new List<string>();
                    
                    // Even with null Settings the rule still gets an entry below, holding an empty
                    // list.
                    if (connectorRule.Settings != null)
                    {
                        foreach (var setting in connectorRule.Settings)
                        {
                            if (!string.IsNullOrEmpty(setting.Value))
                            {
                                // Empty setting values are skipped; the rest contribute their
                                // placeholders.
                                found.AddRange(setting.Value.GetPlaceholdersInString());
                            }
                        }
                    }

                    // we want to remove duplicates
                    imf.Vue.FieldValidationRelatedFields[rule.Id] = found.Distinct().ToList();
                }
            }

            foreach (var visibilityRule in imf.Vue?.FieldVisibilitySettings?.Rules ?? [])
            {
                if (visibilityRule is QueryFieldVisibility queryRule)
                {
                    var query = _settings.ConnectionDataQueries.Where(y => queryRule.DataQueryId == y.Id)
                        .FirstOrDefault();

                    if (query == null || string.IsNullOrEmpty(query.Query))
                    {
                        continue;
                    }

                    imf.Vue.FieldVisibilityRelatedFields.Add(visibilityRule.Id,
                        query.Query.GetPlaceholdersInString().ToList());
                }

                // This is not an else branch, so each rule is tested against both types
                // independently.
                if (visibilityRule is ComparisonFieldVisibility compRule)
                {
                    // make sure the the input and target is not empty and have a field id set

                    var inputFields = compRule.ComparisonChecks
                        .Where(y => y.InputIsFieldId && !string.IsNullOrEmpty(y.Input))
                        .Select(y => y.Input).ToList();

                    var targetFields = compRule.ComparisonChecks
                        .Where(y => y.TargetIsFieldId && !string.IsNullOrEmpty(y.Target))
                        .Select(y => y.Target).ToList();
                    // Placeholders inside strings are not considered here, and Union drops
                    // duplicates, so inputs [A, B] and targets [B, C] give [A, B, C].
                    var result = inputFields.Union(targetFields).ToList();

                    // A rule with no qualifying fields gets no entry at all.
                    if (result.Any())
                    {
                        imf.Vue.FieldVisibilityRelatedFields.Add(visibilityRule.Id, result);
                    }
                }
            }
        }
    }
}
