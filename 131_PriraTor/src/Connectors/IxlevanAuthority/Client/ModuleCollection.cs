/*
 * Parses and writes a list of modules, with each module string separated by " ||| ". TryParse
 * splits the text, parses each piece with Module.TryParse and gathers every failure, not just the
 * first. WriteToString joins each module's own string back with the same separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.IxlevanAuthority.Client
{
    public class ModuleCollection
    {
        private const string DELIMITER = @" ||| ";
        public List<Module> Items { get; set; }

        internal ModuleCollection()
        {

        }

        /// <summary>
        /// Null or empty content succeeds with an empty list. On failure, Items still holds the
        /// modules that parsed, and the errors are numbered from 1, so a bad second item yields
        /// "Module #2 - ...".
        /// </summary>
        public static bool TryParse(string content, out ModuleCollection modules, out string error_message)
        {
            bool success = true;
            modules = new ModuleCollection();
            modules.Items = new List<Module>();
            error_message = "";

            try
            {
                if(!string.IsNullOrEmpty(content))
                {
                    // Empty pieces from doubled or trailing separators are dropped and not counted
                    // in the module numbers.
                    string[] items = content.Split(new string[] { DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

                    modules.Items = new List<Module>(items.Length);

                    List<string> errors = new List<string>();

                    for(int i = 0; i < items.Length; i++)
                    {
                        Module module;
                        string module_error_message;

                        if(Module.TryParse(items[i], out module, out module_error_message))
                        {
                            modules.Items.Add(module);
                        }
                        else
                        {
                            module_error_message = $"Module #{i + 1} - {module_error_message}";
                            errors.Add(module_error_message);
                            success = false;
                        }
                    }

                    if(!success && errors.Any())
                    {
                        error_message = string.Join("; ", errors.ToArray());
                    }
                }
            }
            catch(Exception ex)
            {
                // After an exception, only its message is kept and any per-module errors are
                // discarded.
                error_message = ex.Message;
                success = false;
            }

            return success;
        }

        public string WriteToString()
        {
            // Throws if Items has been set to null, since the parser is the only code shown that
            // fills it.
            IEnumerable<string> module_strings = Items.Select(module => module.WriteToString());
            return string.Join(DELIMITER, module_strings);
        }
    }
}
