/*
 * Derives an application name, user name and time span for a log file by scanning its CSV rows
 * once, in the constructor. The results are fixed after construction and exposed as read-only
 * properties.
 */
using PriraTor.Desktop.Logging.UI.Logger.Csv;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Desktop.Logging.UI.Logger
{
   /// <summary>
   /// This is a hack that derives application information form the contents of the log file
   /// </summary>
   internal class FileLogApplicationInfoQuery : ILoggedApplicationInfoQuery
   {
      private readonly ILoggedApplicationInfoQuery _loggedApplicationInfo;

      public FileLogApplicationInfoQuery(string path, ILoggedApplicationInfoQuery logged_application_info)
      {
         _loggedApplicationInfo = logged_application_info;
         var (applicationName, userName, logTime) = ParseLogForValues(path);
         ApplicationName = applicationName;
         UserName = userName;
         LogTime = logTime;
      }

      private (string applicationName, string userName, string logTime) ParseLogForValues(string path)
      {
         string appName = null;
         string platform = null;
         string userName = null;
         string startDate = null;
         string endTime = null;

         var reader = new CsvReader(NullLogger.Instance)
         {
            RemoveQuotes = true
         };
         reader.OpenFile(path);
         foreach (var line in reader.Lines)
         {
            // Column 1 holds the row's time: the first row sets the start and every row overwrites
            // the end, so after the loop they hold the first and last times.
            endTime = line.ColumnValue(1);
            if (startDate == null)
               startDate = endTime;

            var message = line.ColumnValue(2);
            // The first message containing "Build" becomes the application name; later matches are
            // ignored, as are later Platform and User lines.
            if (appName == null && message.Contains("Build"))
               appName = message;
            // Each substring length equals its prefix length ("Platform: " is 10 characters), so
            // "User: x1" yields "x1".
            if (platform == null && message.StartsWith("Platform: "))
               platform = message.Substring(10);
            if (userName == null && message.StartsWith("User: "))
               userName = message.Substring(6);
         }

         // Surrounding '#' characters are removed from both times.
         startDate = startDate?.Trim('#');
         endTime = endTime?.Trim('#');
         
         // With no rows this gives " - ", so the value is never null.
         var logTime = $"{startDate} - {endTime}";

         // The platform is appended only when both values were found, giving for example "App
         // Build 3 - x64".
         if (appName != null && platform != null)
            appName += " - " + platform;

         // Values that were not found become empty strings.
         return (appName ?? string.Empty, userName ?? string.Empty, logTime ?? string.Empty);
      }

      public string ApplicationName { get; }
      public string UserName { get; }
      public string LogTime { get; }
   }
}
