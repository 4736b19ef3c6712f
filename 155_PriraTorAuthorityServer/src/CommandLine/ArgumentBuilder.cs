/*
 * Factory helpers that build ArgumentDetails for command-line switches. Every helper funnels into
 * AddComplex. They differ in whether the switch matches case-insensitively or with exact
 * current-culture comparison, and in whether it declares one named parameter. The id of each
 * argument is the switch text with its leading dashes removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine
{
    public static class ArgumentBuilder
    {
        public static ArgumentDetails AddComplex(
            string id,
            IEnumerable<ArgumentSwitch> switches,
            string help_description = "",
            string help_category = "",
            int min_parameters = 0,
            int max_parameters = 0,
            IEnumerable<string> parameter_names = null,
            int switchless_priority = 0,
            bool show_in_help = true)
        {
            // With no explicit switches, the id itself becomes a single case-insensitive switch;
            // if the id is also blank, switches stays null and is passed on as such.
            if (switches == null && !string.IsNullOrWhiteSpace(id))
            {
                switches = new List<ArgumentSwitch>
                {
                    new ArgumentSwitch(id, StringComparison.CurrentCultureIgnoreCase)
                };
            }

            return new ArgumentDetails(id, switches, help_description, help_category, min_parameters, max_parameters, parameter_names, switchless_priority, show_in_help);
        }

        public static ArgumentDetails AddSwitch(string switch_text, string help_description = "", string help_category = "", bool show_in_help = true)
        {
            var switches = new List<ArgumentSwitch>
            {
                new ArgumentSwitch(switch_text, StringComparison.CurrentCultureIgnoreCase)
            };

            // For example "--subjectname" yields the id "subjectname" and one case-insensitive
            // switch "--subjectname", with minimum and maximum parameter counts of zero.
            return AddComplex(
                id: switch_text.TrimStart('-'),
                switches: switches,
                help_description: help_description,
                help_category: help_category,
                show_in_help: show_in_help);
        }

        public static ArgumentDetails AddParameterSwitch(string switch_text, string parameter_name, string help_description = "", string help_category = "", bool show_in_help = true)
        {
            var switches = new List<ArgumentSwitch>
            {
                new ArgumentSwitch(switch_text, StringComparison.CurrentCultureIgnoreCase)
            };

            // Only the parameter name is recorded; the min and max parameter counts stay at their
            // zero defaults, so callers that need other counts set them on the returned object.
            return AddComplex(
                id: switch_text.TrimStart('-'),
                switches: switches,
                help_description: help_description,
                help_category: help_category,
                parameter_names: new[] { parameter_name },
                show_in_help: show_in_help);
        }

        public static ArgumentDetails AddSwitchExact(string switch_text, string help_description = "", string help_category = "", bool show_in_help = true)
        {
            // StringComparison.CurrentCulture is case-sensitive, so "--Name" does not match a
            // switch declared as "--name".
            var switches = new List<ArgumentSwitch>
            {
                new ArgumentSwitch(switch_text, StringComparison.CurrentCulture)
            };

            return AddComplex(
                id: switch_text.TrimStart('-'),
                switches: switches,
                help_description: help_description,
                help_category: help_category,
                show_in_help: show_in_help);
        }

        public static ArgumentDetails AddParameterSwitchExact(string switch_text, string parameter_name, string help_description = "", string help_category = "", bool show_in_help = true)
        {
            var switches = new List<ArgumentSwitch>
            {
                new ArgumentSwitch(switch_text, StringComparison.CurrentCulture)
            };

            // Same as AddParameterSwitch except that matching is case-sensitive;
            // GenerateSslCertCommand builds all of its arguments through this helper.
            return AddComplex(
                id: switch_text.TrimStart('-'),
                switches: switches,
                help_description: help_description,
                help_category: help_category,
                parameter_names: new[] { parameter_name },
                show_in_help: show_in_help);
        }
    }
}
