/*
 * Turns each CSV row of a log file into a view model for display, reading severity from column 0,
 * time from column 1 and text from column 2. Execute is an iterator, so the file is opened only
 * when its result is enumerated, and it is read again on every enumeration.
 */
using System;
using System.Collections.Generic;
using PriraTor.Desktop.Logging.UI.Logger.Csv;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Desktop.Logging.UI.Logger
{
   internal class FileLogMessageViewModelQuery : ILogMessageViewModelQuery
   {
      private readonly string _path;

      public FileLogMessageViewModelQuery(string path)
      {
         _path = path;
      }

      public IEnumerable<LogMessageViewModel> Execute()
      {
         var reader = new CsvReader(NullLogger.Instance)
         {
            RemoveQuotes = true
         };
         reader.OpenFile(_path);

         foreach (var line in reader.Lines)
         {
            var severityText = line.ColumnValue(0);
            var model = new LogMessageViewModel()
            {
               Severity = SeverityFromShortName(severityText),
               SeverityText = severityText,
               Description = line.ColumnValue(2),
               EventTime = QuickFormatTime(line.ColumnValue(1))
            };

            yield return model;
         }
      }

      private string QuickFormatTime(string date_column_value)
      {
         // Keeps the text after the first space and drops the final character: "x 12:00#" has
         // length 8 and idx 2, so Substring(2, 5) gives "12:00". A value with no space yields
         // "parse error".
         var idx = date_column_value.IndexOf(' ') + 1;
         if (idx <= 0)
            return "parse error";
         return date_column_value.Substring(idx, date_column_value.Length - (idx + 1));
      }

      /// <summary>
      /// Unknown short names fall back to Debug, while SeverityText still shows the original text.
      /// </summary>
      private static LogLevel SeverityFromShortName(string name)
      {
         switch (name)
         {
            case "INFO":
               return LogLevel.Information;
            case "DEBUG":
               return LogLevel.Debug;
            case "WARN":
               return LogLevel.Warning;
            case "ERROR":
               return LogLevel.Error;
            case "CRITICAL":
               return LogLevel.Critical;
            case "TRACE":
               return LogLevel.Trace;
            default:
               return LogLevel.Debug;
         }
      }
   }
}
