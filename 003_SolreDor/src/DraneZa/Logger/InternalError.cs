using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace DraneZa.Logger
{
    /// <summary>
    /// Checks of arguments and internal states. Every check reports a failure to the
    /// global logger and returns <c>true</c> if the check FAILED, so that callers write
    /// <c>if (InternalError.AssertArgument(x != null, "x")) return;</c>.
    /// </summary>
    public static class InternalError
    {
        /// <summary>
        /// Set while the code runs under a test generator: exceptions are then logged
        /// instead of thrown at the places that ask for it.
        /// </summary>
        public static bool PexMode { get; set; }

        public static bool Assert(bool condition)
        {
            return Assert(condition, null);
        }

        public static bool Assert(bool condition, string message)
        {
            if (condition)
                return false;
            Report("Assertion failed", message);
            return true;
        }

        public static bool AssertArgument(bool condition)
        {
            return AssertArgument(condition, null);
        }

        public static bool AssertArgument(bool condition, string message)
        {
            if (condition)
                return false;
            Report("Invalid argument", message);
            return true;
        }

        public static bool AssertListArgument(IEnumerable list)
        {
            return AssertListArgument(list, null);
        }

        public static bool AssertListArgument(IEnumerable list, string message)
        {
            if (list != null)
                return false;
            Report("Invalid list argument", message);
            return true;
        }

        public static bool AssertPathArgument(string path, string message)
        {
            if (!string.IsNullOrWhiteSpace(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0)
                return false;
            Report("Invalid path argument", message);
            return true;
        }

        /// <param name="stream">the stream to check</param>
        /// <param name="write">true: the stream must be writable, false: readable</param>
        /// <param name="message">text of the report</param>
        public static bool AssertStreamArgument(Stream stream, bool write, string message)
        {
            if (stream != null && (write ? stream.CanWrite : stream.CanRead))
                return false;
            Report(write ? "Invalid output stream argument" : "Invalid input stream argument", message);
            return true;
        }

        /// <summary>
        /// Like <see cref="Assert(bool,string)"/>, but a failure is only reported at debug level.
        /// </summary>
        public static bool DebugAssert(bool condition, string message)
        {
            if (condition)
                return false;
            string text = Compose("Debug assertion failed", message);
            Debug.WriteLine(text);
            LogManager.GlobalLogger.LogDebug(text);
            return true;
        }

        public static void ShowAssertion(string message)
        {
            Report("Assertion", message);
        }

        private static void Report(string kind, string message)
        {
            string text = Compose(kind, message);
            Debug.WriteLine(text);
            LogManager.GlobalLogger.LogInternal(text);
        }

        private static string Compose(string kind, string message)
        {
            return string.IsNullOrEmpty(message) ? kind : kind + ": " + message;
        }
    }
}
