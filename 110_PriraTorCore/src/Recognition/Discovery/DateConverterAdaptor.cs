/*
 * Adapts the static DateUtil.ConvertDateUnknownFormat to the IDateConverter interface, passing the
 * logger given at construction into every conversion and returning its result unchanged.
 */
using PriraTor.DateAndTime;
using PriraTor.Discovery;

using Microsoft.Extensions.Logging;

using System;

namespace PriraTor.Core.Recognition.Discovery;

class DateConverterAdaptor : IDateConverter
{
    private readonly ILogger _logger;

    public DateConverterAdaptor(ILogger logger)
    {
        _logger = logger;
    }

    public bool ConvertDateUnknownFormat(string value, out DateTime result)
    {
        return DateUtil.ConvertDateUnknownFormat(value, out result, _logger);
    }

}
