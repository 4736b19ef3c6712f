/*
 * Parses and writes one module definition: display name, program alias, prefix code, data field
 * and description, joined by " || ". TryParse checks the five fields in order and stops at the
 * first one that is missing or empty, naming it in the error. Chunks past the fifth are ignored,
 * so they are lost when WriteToString joins the five properties back together.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.IxlevanAuthority.Client
{
    public class Module
    {
        /// <summary>
        /// Separates fields inside one module; ModuleCollection separates modules with the longer "
        /// ||| ".
        /// </summary>
        private const string DELIMITER = @" || ";
        public string DisplayName { get; set; }
        internal string ProgramAlias { get; set; }
        internal string PrefixCode { get; set; }
        internal string DataField { get; set; }
        internal string Description { get; set; }

        public Module()
        {

        }

        /// <summary>
        /// The module returned is never null. On failure it keeps the fields set before the failing
        /// one: "Sales || SL || S || Ref" fails naming 'Description', with four fields set.
        /// </summary>
        public static bool TryParse(string content, out Module module, out string error_message)
        {
            bool ssuccess = true;
            module = new Module();
            error_message = "";

            try
            {
                // A null or empty string fails here, and the ssuccess checks skip every later
                // step.
                if(string.IsNullOrEmpty(content))
                {
                    error_message = "Unable to parse null string";
                    ssuccess = false;
                }

                string[] chunks = null;

                if(ssuccess)
                {
                    // Splitting never yields a zero-length array, so a missing field shows up as a
                    // short array or an empty chunk.
                    chunks = content.Split(new string[] {DELIMITER}, StringSplitOptions.None);
                }

                if(ssuccess)
                {
                    if(chunks.Length < 1 || string.IsNullOrEmpty(chunks[0]))
                    {
                        error_message = "Parameter is invalid: 'DisplayName'";
                        ssuccess = false;
                    }
                    else
                    {
                        module.DisplayName = chunks[0];
                    }
                }

                if(ssuccess)
                {
                    if(chunks.Length < 2 || string.IsNullOrEmpty(chunks[1]))
                    {
                        error_message = "Parameter is invalid: 'ProgramAlias'";
                        ssuccess = false;
                    }
                    else
                    {
                        module.ProgramAlias = chunks[1];
                    }
                }

                if(ssuccess)
                {
                    if(chunks.Length < 3 || string.IsNullOrEmpty(chunks[2]))
                    {
                        error_message = "Parameter is invalid: 'PrefixCode'";
                        ssuccess = false;
                    }
                    else
                    {
                        module.PrefixCode = chunks[2];
                    }
                }

                if(ssuccess)
                {
                    if(chunks.Length < 4 || string.IsNullOrEmpty(chunks[3]))
                    {
                        error_message = "Parameter is invalid: 'DataField'";
                        ssuccess = false;
                    }
                    else
                    {
                        module.DataField = chunks[3];
                    }
                }

                if(ssuccess)
                {
                    if(chunks.Length < 5 || string.IsNullOrEmpty(chunks[4]))
                    {
                        error_message = "Parameter is invalid: 'Description'";
                        ssuccess = false;
                    }
                    else
                    {
                        module.Description = chunks[4];
                    }
                }

            }
            catch(Exception ex)
            {
                // Any unexpected exception is turned into a false result rather than thrown.
                error_message = "TryParse Exception: " + ex.Message;
                ssuccess = false;
            }

            return ssuccess;
        }

        public string WriteToString()
        {
            string[] chuncks = new string[] {
                DisplayName,
                ProgramAlias,
                PrefixCode,
                DataField,
                Description
            };

            // Null properties, such as those of a module built with the empty constructor, come
            // out as empty strings between the delimiters.
            return string.Join(DELIMITER, chuncks);
        }
    }
}
