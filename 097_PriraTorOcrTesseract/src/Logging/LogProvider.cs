/*
 * Gives OCR code a logger named after the calling class. The logger writes each message as one
 * System.Diagnostics.Trace line of the form "LEVEL Name: message". GetCurrentClassLogger reads the
 * caller's type from the stack and wraps its name in a TraceLog, whose methods all end in Write.
 * The template overloads first fill the message's holes through Render.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace PriraTor.Ocr.Logging
{
    /// <summary>
    /// The log the OCR engine writes to: messages by level, and errors with their exception.
    /// </summary>
    public interface ILog
    {
        void Trace(string message);
        void Debug(string message);
        void Debug(string message_template, params object[] args);
        void Info(string message);
        void Info(string message_template, params object[] args);
        void Warn(string message);
        void Error(Exception exception, string message);
        void Error(string message, Exception exception);
    }

    /// <summary>
    /// Hands out a log named after the calling class, written through System.Diagnostics.Trace.
    /// </summary>
    public static class LogProvider
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so frame 1 below is the method that
        /// called it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetCurrentClassLogger()
        {
            var type = new StackFrame(1, false).GetMethod()?.DeclaringType;
            // When the frame has no method or declaring type, the fixed name "PriraTor.Ocr" is
            // used.
            return new TraceLog(type?.FullName ?? "PriraTor.Ocr");
        }

        private sealed class TraceLog : ILog
        {
            private readonly string _name;

            public TraceLog(string name) => _name = name;

            public void Trace(string message) => Write("TRACE", message);
            public void Debug(string message) => Write("DEBUG", message);
            public void Debug(string message_template, params object[] args) => Write("DEBUG", Render(message_template, args));
            public void Info(string message) => Write("INFO", message);
            public void Info(string message_template, params object[] args) => Write("INFO", Render(message_template, args));
            public void Warn(string message) => Write("WARN", message);
            /// <summary>
            /// The exception's ToString, with its type, message and stack trace, goes on the line
            /// after the message.
            /// </summary>
            public void Error(Exception exception, string message) => Write("ERROR", message + Environment.NewLine + exception);
            /// <summary>
            /// This overload only swaps the argument order and forwards.
            /// </summary>
            public void Error(string message, Exception exception) => Error(exception, message);

            /// <summary>Fills the named holes of a message template ("{elapsed}") with the arguments in order.</summary>
            private static string Render(string message_template, object[] args)
            {
                // The lambda captures this counter and advances it once per hole, so holes take
                // the arguments left to right, whatever their names.
                int index = 0;
                // For example, "took {elapsed} ms in {step}" with args [42] gives "took 42 ms in
                // {step}". A hole past the last argument keeps its text, extra arguments are
                // ignored, and a null template renders as an empty string.
                return System.Text.RegularExpressions.Regex.Replace(message_template ?? string.Empty, @"\{[^{}]+\}",
                    hole => index < args.Length ? Convert.ToString(args[index++]) : hole.Value);
            }

            private void Write(string level, string message) => System.Diagnostics.Trace.WriteLine($"{level} {_name}: {message}");
        }
    }
}
