/*
 * Describes licensed page modules by mapping a PageType name to a fixed short name, full name and
 * description, and builds the full list by running that mapping over every PageType value.
 * GetInstalledModules calls GetInstalledModule once per enum member and keeps the result in a
 * field, so later calls reuse it. Input that fails to parse is logged and returns null, while a
 * parsed value with no mapping throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;
using ILogger = Microsoft.Extensions.Logging.ILogger;


namespace PriraTor.WebApps.License
{
    /// <summary>
    /// Each instance keeps its own cached module list, so the list is computed at most once per
    /// instance after a successful call.
    /// </summary>
    public class ModuleService : IModuleService
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Null until the first successful GetInstalledModules call, then holds the list that is
        /// returned to every later caller.
        /// </summary>
        private IEnumerable<IModule> _modules;


        public ModuleService(ILogger<ModuleService> logger)
        {
            _logger = logger;
        }
        
        #region IModuleService Members

        /// <summary>
        /// Get the information about a particular Module in this installation.
        /// </summary>
        /// <param name="moduleId">Page Type Identifier</param>
        /// <returns>A Module object (may be null)</returns>
        public IModule GetInstalledModule(string moduleId)
        {
            _logger.LogTrace("Getting module {moduleId}", moduleId);

            // This TryParse overload is case-sensitive and also accepts numeric text, so "bcg"
            // returns null, while a number that matches no case below reaches the default branch
            // and throws.
            if (!Enum.TryParse(moduleId, out PageType pageType))
            {
                _logger.LogInformation("Failed to load module {moduleId}", moduleId);
                return null;
            }


            // Id is taken from the parsed value rather than the input string, so numeric input of
            // a defined member still yields the member name as Id.
            var module = new Module
            {
                Id = Enum.GetName(typeof(PageType), pageType),
            };

            // Each case fills in the display fields, so a member added to PageType needs its own
            // case here or it falls through to the default branch.
            switch (pageType)
            {
                case PageType.BCG:
                    module.ShortName = "BCGPage";
                    module.FullName = "Barcode Coversheet Generator";
                    module.Description = "Generate coversheets from metadata, including referenceable barcodes";
                    break;
 
                case PageType.FUA:
                    module.ShortName = "FUAPage";
                    module.FullName = "File Upload Assistant";
                    module.Description = "Upload and attach data to a collection of files.";
                    break;

                case PageType.RIA:
                    module.ShortName = "RIAPage";
                    module.FullName = "Remote Indexing Assistant";
                    module.Description = "Delegate, and organise a queue of files";
                    break;

                case PageType.CBG:
                    module.ShortName = "CBGPage";
                    module.FullName = "Custom Barcode Generator";
                    module.Description = "Generate a barcode from a numerical, or text input.";
                    break;

                case PageType.MTF:
                    module.ShortName = "MTFPage";
                    module.FullName = "Monitor These Folders";
                    module.Description = "Monitor a filesystem locaiton, and action files that appear";
                    break;

                case PageType.DFA:
                    module.ShortName = "DFAPage";
                    module.FullName = "Digital Forms Assistant";
                    module.Description = "Create rich forms, that generate records-friendly output on submission";
                    break;

                case PageType.QLA:
                    module.ShortName = "QLAPage";
                    module.FullName = "Quick Link Assistant";
                    module.Description = "Quickly link to internal, or external sites and pages";
                    break;

                case PageType.DPD:
                    module.ShortName = "DPDPage";
                    module.FullName = "Data Panel Dashboard";
                    module.Description = "Configurable dashboard page to show data from an external system";
                    break;

                case PageType.DCA:
                    module.ShortName = "DCAPage";
                    module.FullName = "Document Classification Assistant";
                    module.Description = "Automatically classify documents into specific Indexing pages";
                    break;

                // GetInstalledModules passes every PageType name in here, so any member without a
                // case makes the whole list call throw instead of being skipped.
                default:
                    throw new ArgumentException("Module Identifier is not valid.", nameof(moduleId));
            }

            return module;
        }

        /// <summary>
        /// Get information about all the installed modules
        /// </summary>
        /// <returns>Enumerable of Module objects</returns>
        public IEnumerable<IModule> GetInstalledModules()
        {
            // Only a completed computation is stored, because an exception inside the query leaves
            // the field null and the next call tries again.
            if (_modules == null)
            {
                _logger.LogTrace("Loaded modules not cached. Computing");
                // ToList runs every lookup now, so the cached value is a fixed list rather than a
                // query that would run again on each enumeration, and the filter drops any null
                // lookup result.
                return _modules = Enum.GetValues(typeof(PageType))
                    .OfType<PageType>()
                    .Select(p => GetInstalledModule(Enum.GetName(typeof(PageType), p)))
                    .Where(m => m != null)
                    .ToList();
            }
            else
            {
                // Logs the cached collection as a structured property, then returns the same list
                // instance as before.
                _logger.LogTrace("Modules already cached. {_modules} ", _modules);
                return _modules;
            }
        }

        #endregion
    }
}
