// PriraTor.PluginUtils: shared helpers of the older plug-ins; follows 153 ValsaRo's own copy of this class.
using System;
using PriraTor.Interfaces;

namespace PriraTor.PluginUtils.Common
{
    /// <summary>
    /// Sends messages to the host ILogging. When constructed with null, as in unit tests, it writes
    /// to the console in colour.
    /// </summary>
    public class PluginLogger
    {
        private readonly ILogging _debugLog;

        public PluginLogger(ILogging debug_log)
        {
            _debugLog = debug_log;
        }

        public void LogTodoItem(string text, params object[] args)
        {
            LogMessage(PluginDebugLevel.TodoItem, text, args);
        }

        public void LogInfoDetail(string text, params object[] args)
        {
            LogMessage(PluginDebugLevel.InfoVerboseDetail, text, args);
        }

        public void LogInfoNormal(string text, params object[] args)
        {
            LogMessage(PluginDebugLevel.InfoNormalDetail, text, args);
        }

        public void LogWarnNormal(string text, params object[] args)
        {
            LogMessage(PluginDebugLevel.WarningNormalDetail, text, args);
        }

        public void LogWarnSevere(string text, params object[] args)
        {
            LogMessage(PluginDebugLevel.WarningSevere, text, args);
        }

        public void LogErrorSevere(string text, params object[] args)
        {
            LogMessage(PluginDebugLevel.ErrorSevere, text, args);
        }

        public void LogException(Exception ex)
        {
            // The exception and its stack trace go out at WarningSevere. Inner exceptions follow
            // at WarningNormalDetail, with their message only.
            LogMessage(PluginDebugLevel.WarningSevere, "{0} Exception: {1}", ex.TargetSite, ex.Message);
            LogMessage(PluginDebugLevel.WarningSevere, "Stacktrace: {0}", ex.StackTrace);

            LogInnerException(ex);
        }

        private void LogInnerException(Exception ex)
        {
            if (ex.InnerException == null)
                return;

            LogMessage(PluginDebugLevel.WarningNormalDetail, "Inner Exception: {0}", ex.InnerException.Message);


            // Walks the whole InnerException chain, one line per level, outermost first.
            LogInnerException(ex.InnerException);
        }

        public void LogUserErrorMessage(string text, params object[] args)
        {
            LogUserMessage(text, args);
        }

        private void LogMessage(PluginDebugLevel level, string text, params object[] args)
        {
            string final_text = text;

            // Formatting only when args are given lets text with literal braces be logged without
            // a FormatException.
            if (args != null && args.Length > 0)
            {
                final_text = string.Format(text, args);
            }

            if (_debugLog != null)
                _debugLog.LogPluginMessage(final_text, level);
            else
            {
                // Use this logging option for unit tests etc

                switch (level)
                {
                    // Levels not listed here keep whatever console colours were last set.
                    case PluginDebugLevel.TodoItem:
                        Console.BackgroundColor = ConsoleColor.Black;
                        Console.ForegroundColor = ConsoleColor.Yellow;
                        break;
                    case PluginDebugLevel.ErrorSevere:
                        Console.BackgroundColor = ConsoleColor.Red;
                        Console.ForegroundColor = ConsoleColor.White;
                        break;
                    case PluginDebugLevel.WarningSevere:
                        Console.BackgroundColor = ConsoleColor.DarkRed;
                        Console.ForegroundColor = ConsoleColor.White;
                        break;
                    case PluginDebugLevel.WarningNormalDetail:
                        Console.BackgroundColor = ConsoleColor.Black;
                        Console.ForegroundColor = ConsoleColor.Red;
                        break;
                    case PluginDebugLevel.InfoNormalDetail:
                        Console.BackgroundColor = ConsoleColor.Black;
                        Console.ForegroundColor = ConsoleColor.White;
                        break;
                    case PluginDebugLevel.InfoVerboseDetail:
                        Console.BackgroundColor = ConsoleColor.Black;
                        Console.ForegroundColor = ConsoleColor.Blue;
                        break;
                }

                Console.WriteLine(final_text + Environment.NewLine);
            }
        }

        private void LogUserMessage(string text, params object[] args)
        {
            string final_text = text;

            if (args != null && args.Length > 0)
            {
                final_text = string.Format(text, args);
            }

            // User messages go to the host's user error channel, not the plugin debug log.
            if (_debugLog != null)
                _debugLog.LogUserErrorMessage(final_text);
            else
            {
                // Use this logging option for unit tests etc

                Console.BackgroundColor = ConsoleColor.Black;
                Console.ForegroundColor = ConsoleColor.Green;

                Console.WriteLine(final_text + Environment.NewLine);
            }
        }
    }
}
