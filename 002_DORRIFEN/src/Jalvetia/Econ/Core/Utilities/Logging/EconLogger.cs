/*
 * Appends timestamped, levelled lines to one log file, shared program-wide through the static
 * EconLogger.Log. Every level method funnels into Write, which builds the text (formatting a
 * string with its arguments, or converting any other value), adds the exception's text on the
 * following lines, prefixes the local time and the level, and appends the line under a
 * per-instance lock. IO and access errors during the append are dropped, so a failed write loses
 * that one line without stopping the caller.
 */
using System;
using System.Globalization;
using System.IO;

namespace Jalvetia.Econ.Core.Utilities.Logging
{
    /// <summary>
    /// The program's log: one file in the user's local data folder.
    /// </summary>
    public static class EconLogger
    {
        /// <summary>
        /// Built once, on first use of EconLogger; the folder is not created here but before each
        /// write.
        /// </summary>
        public static EconLog Log { get; } = new EconLog(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DORRIFEN", "Logs", "DORRIFEN.log"));
    }

    /// <summary>
    /// Writes lines of the form "time level message" to its file.
    /// </summary>
    public class EconLog
    {
        /// <summary>
        /// Serializes the appends of this instance only; a second EconLog on the same path would
        /// take a different lock.
        /// </summary>
        private readonly object lock_ = new object();

        public EconLog(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        /// <summary>
        /// The single-value overloads pass no arguments, so a string value is written as it stands,
        /// braces included.
        /// </summary>
        public void Trace<T>(T value) => Write("TRACE", null, value);
        public void Trace(string message, params object[] args) => Write("TRACE", null, message, args);
        public void Trace(Exception exception, string message, params object[] args) => Write("TRACE", exception, message, args);
        public void Debug<T>(T value) => Write("DEBUG", null, value);
        public void Debug(string message, params object[] args) => Write("DEBUG", null, message, args);
        public void Info<T>(T value) => Write("INFO", null, value);
        public void Info(string message, params object[] args) => Write("INFO", null, message, args);
        public void Warn<T>(T value) => Write("WARN", null, value);
        public void Warn(string message, params object[] args) => Write("WARN", null, message, args);
        public void Warn(Exception exception, string message, params object[] args) => Write("WARN", exception, message, args);
        public void Error<T>(T value) => Write("ERROR", null, value);
        public void Error(string message, params object[] args) => Write("ERROR", null, message, args);
        public void Error(Exception exception, string message, params object[] args) => Write("ERROR", exception, message, args);

        private void Write(string level, Exception exception, object value, params object[] args)
        {
            string text = value as string;
            if (text != null && args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(CultureInfo.InvariantCulture, text, args);
                }
                catch (FormatException)
                {
                    // A bad format string or a missing index falls back to the raw text plus the
                    // arguments: "Read {1}" with the one argument 3 gives "Read {1} 3".
                    text = text + " " + string.Join(" ", args);
                }
            }
            else if (text == null)
            {
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (exception != null)
            {
                text = text + Environment.NewLine + exception;
            }
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}", DateTime.Now, level, text, Environment.NewLine);
            lock (lock_)
            {
                try
                {
                    // Recreates the folder if it was removed since the last write.
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    File.AppendAllText(FilePath, line);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
