/*
 * Converts lists of saved index searches to and from compact JSON using Newtonsoft. Any exception
 * is logged as a warning and null is returned instead of throwing. A null list serialises to null,
 * and null or empty text deserialises to null.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;

using PriraTor.Connectors.VelviNix.Ecm.UI.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.Client
{
    static class SavedIndexSearchSerialiser
    {
        public static string SerialiseOrNull(ILogger logger, List<SavedIndexSearch> value)
        {
            try
            {
                if (value != null)
                {
                    return JsonConvert.SerializeObject(value, Formatting.None);
                }
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
            }

            return null;
        }

        public static List<SavedIndexSearch> DeserialiseOrNull(ILogger logger, string value)
        {
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Text that is not valid JSON for this list type throws here. The catch below
                    // then turns that into a logged warning and a null result.
                    return JsonConvert.DeserializeObject<List<SavedIndexSearch>>(value);
                }
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
            }

            return null;
        }
    }
}
