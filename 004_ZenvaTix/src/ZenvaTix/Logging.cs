/*
 * Provides a static logger that any object can call through generic extension methods, writing
 * each entry to the Android log and to a size-rotated text file. Each public log call first
 * initializes the logger with defaults if needed. It then asks IsEnabled whether either output
 * accepts the severity, builds a "Type.Member: message" line in BuildLogLine, and hands it to
 * WriteInternal. WriteInternal stamps the line with UTC time and level text and sends it to the
 * console and file outputs that pass their own thresholds. File appends and rotation share the
 * _sync lock, while all settings live in static fields set by Initialize.
 * WireGlobalExceptionHandlers routes runtime-level unhandled exceptions into the same Error path.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace ZenvaTix
{
    public static class Logging
    {
        /// <summary>
        /// Serializes rotation and appending so concurrent writers within this process do not
        /// interleave lines or rename the file mid-write; console writes do not take it.
        /// </summary>
        private static readonly object _sync = new object();
        /// <summary>
        /// Set true only after the file path is built; while false, every log call runs Initialize
        /// with default arguments first, so a failed Initialize is retried on the next log call.
        /// </summary>
        private static bool _initialized;
        private static bool _writeToFile = true;
        private static bool _writeToConsole = true;
        /// <summary>
        /// By default the file skips Trace entries that the console still shows; both thresholds
        /// are compared with &gt;= on the numeric values of LogSeverity.
        /// </summary>
        private static LogSeverity _minFileLevel = LogSeverity.Info;
        private static LogSeverity _minConsoleLevel = LogSeverity.Trace;
        private static string _logDirectory;
        private static string _logFilePath;
        private const string _defaultFileName = "app.log";
        private const string _consoleTag = "ZenvaTix";
        /// <summary>
        /// Rotation threshold in bytes; zero turns rotation off in RotateIfNeeded.
        /// </summary>
        private static long _maxFileBytes = 1 * 1024 * 1024; // 1 MB
        private static int _maxArchives = 3; // keep app.log.1 .. .3



        /// <summary>
        /// Can be called again at any time, and each call replaces every setting; a log call made
        /// before the first explicit call initializes with the defaults.
        /// </summary>
        public static void Initialize(
            string logDirectory = null,
            string logFileName = null,
            LogSeverity minFileLevel = LogSeverity.Info,
            LogSeverity minConsoleLevel = LogSeverity.Trace,
            bool writeToFile = true,
            bool writeToConsole = true,
            long maxFileBytes = 1 * 1024 * 1024,
            int maxArchives = 3)
        {
            try
            {
                _writeToFile = writeToFile;
                _writeToConsole = writeToConsole;
                _minFileLevel = minFileLevel;
                _minConsoleLevel = minConsoleLevel;
                // Negative sizes and counts are clamped to zero, e.g. maxFileBytes -5 becomes 0,
                // which disables rotation.
                _maxFileBytes = maxFileBytes > 0 ? maxFileBytes : 0;
                _maxArchives = maxArchives > 0 ? maxArchives : 0;



                // With no directory given, Documents is tried first, and ApplicationData is used
                // if that yields an empty path or throws.
                if (string.IsNullOrEmpty(logDirectory))
                {
                    try
                    {
                        _logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                        if (string.IsNullOrEmpty(_logDirectory))
                            _logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    }
                    catch
                    {
                        _logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    }
                }
                else
                {
                    _logDirectory = logDirectory;
                }



                if (string.IsNullOrEmpty(logFileName))
                    logFileName = _defaultFileName;



                try
                {
                    if (!Directory.Exists(_logDirectory))
                    {
                        Directory.CreateDirectory(_logDirectory);
                    }
                }
                catch (Exception)
                {
                    // Ignore directory creation errors; fall back to console only
                    _writeToFile = false;
                }



                // The path is stored even when file writing was turned off above, so
                // CurrentLogFilePath still reports it.
                _logFilePath = Path.Combine(_logDirectory, logFileName);
                // Marked initialized before the trace below so that Trace does not re-enter
                // Initialize.
                _initialized = true;



                // Write initialization line (no exception)
                Logging.Trace(typeof(Logging), $"Logging initialized. File: {_logFilePath}");
            }

            catch (Exception)
            {
                // Any failure, for example Path.Combine throwing on an invalid name, leaves the
                // logger uninitialized, so the next log call retries with default arguments.
                _initialized = false;
            }
        }



        /// <summary>
        /// Static code passes typeof(X) as caller so BuildLogLine names X, and the compiler fills
        /// callerFunction with the calling member's name unless one is passed.
        /// </summary>
        public static void Trace<T>(this T caller, string message = "", Exception ex = null, [CallerMemberName] string callerFunction = "")
        {
            if (!_initialized)
                Initialize();

            // Returns before any string building when neither output would accept this level.
            if (!IsEnabled(LogSeverity.Trace))
                return;



            string line = BuildLogLine(caller, message, callerFunction);
            WriteInternal(LogSeverity.Trace, line, ex);
        }



        public static void Info<T>(this T caller, string message, Exception ex = null, [CallerMemberName] string callerFunction = "")
        {
            if (!_initialized)
                Initialize();

            if (!IsEnabled(LogSeverity.Info))
                return;



            string line = BuildLogLine(caller, message, callerFunction);
            WriteInternal(LogSeverity.Info, line, ex);
        }



        public static void Warn<T>(this T caller, string message, Exception ex = null, [CallerMemberName] string callerFunction = "")
        {
            if (!_initialized) Initialize();
            if (!IsEnabled(LogSeverity.Warn)) return;

            var line = BuildLogLine(caller, message, callerFunction);
            WriteInternal(LogSeverity.Warn, line, ex);
        }

        /// <summary>
        /// Overload for an exception alone; its Message becomes the text, or the text is empty when
        /// ex is null.
        /// </summary>
        public static void Warn<T>(this T caller, Exception ex, [CallerMemberName] string callerFunction = "")
        {
            if (!_initialized) Initialize();
            if (!IsEnabled(LogSeverity.Warn)) return;

            var message = ex?.Message ?? string.Empty;
            var line = BuildLogLine(caller, message, callerFunction);
            WriteInternal(LogSeverity.Warn, line, ex);
        }



        public static void Error<T>(this T caller, Exception ex, [CallerMemberName] string callerFunction = "")
        {
            if (!_initialized)
                Initialize();

            if (!IsEnabled(LogSeverity.Error))
                return;



            string message = ex?.Message ?? string.Empty;
            string line = BuildLogLine(caller, message, callerFunction);
            WriteInternal(LogSeverity.Error, line, ex);
        }



        /// <summary>
        /// The exception argument is required here but may be null, in which case WriteInternal
        /// appends no EX section.
        /// </summary>
        public static void Error<T>(this T caller, string message, Exception ex, [CallerMemberName] string callerFunction = "")
        {
            if (!_initialized)
                Initialize();

            if (!IsEnabled(LogSeverity.Error))
                return;



            string line = BuildLogLine(caller, message, callerFunction);
            WriteInternal(LogSeverity.Error, line, ex);
        }



        /// <summary>
        /// Each call adds another set of handlers, so calling it twice logs every unhandled
        /// exception twice.
        /// </summary>
        public static void WireGlobalExceptionHandlers()
        {
            try
            {
                AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                {
                    try
                    {
                        var ex = e?.ExceptionObject as Exception;
                        // The event name is passed in the callerFunction slot, so the line reads "
                        // Logging.AppDomain.CurrentDomain.UnhandledException: <message>"; an
                        // ExceptionObject that is not an Exception becomes null and logs with
                        // empty text.
                        Logging.Error(typeof(Logging), ex, "AppDomain.CurrentDomain.UnhandledException");
                    }
                    catch
                    {
                        // Swallow any exceptions while handling the unhandled exception
                    }
                };



                TaskScheduler.UnobservedTaskException += (sender, e) =>
                {
                    try
                    {
                        Logging.Error(typeof(Logging), e?.Exception, "TaskScheduler.UnobservedTaskException");
                        // Marks the exception observed after recording it, so the task scheduler
                        // no longer treats it as unobserved.
                        e?.SetObserved();
                    }
                    catch
                    {
                        // Swallow
                    }
                };



                AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) =>
                {
                    try
                    {
                        Logging.Error(typeof(Logging), e?.Exception, "AndroidEnvironment.UnhandledExceptionRaiser");
                    }
                    catch
                    {
                        // Swallow
                    }
                };
            }
            catch (Exception)
            {
                // Never throw from the logging initialization
            }
        }



        /// <summary>
        /// True if at least one output would accept the level; WriteInternal rechecks each output
        /// separately since only one may qualify.
        /// </summary>
        private static bool IsEnabled(LogSeverity level)
        {
            if (_writeToConsole && level >= _minConsoleLevel)
                return true;
            if (_writeToFile && level >= _minFileLevel)
                return true;

            return false;
        }



        private static void WriteInternal(LogSeverity level, string line, Exception ex)
        {
            // Example: Info from MainActivity.OnCreate with message "started" gives
            // "<timestamp>:INFO: MainActivity.OnCreate: started", the space after the second colon
            // coming from BuildLogLine's leading space.
            string timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string levelText = LevelToText(level);
            var sb = new StringBuilder();
            sb.Append(timestamp);
            sb.Append(":");
            sb.Append(levelText);
            sb.Append(":");
            sb.Append(line);

            if (ex != null)
            {
                sb.Append(" EX: ");
                sb.Append(ex.ToString());
            }

            string fullMessage = sb.ToString();



            // Console (Android log)
            if (_writeToConsole && level >= _minConsoleLevel)
            {
                try
                {
                    // Trace and Debug share Android's debug priority; Error and any other value,
                    // including Fatal, go to the error priority.
                    if (level == LogSeverity.Trace || level == LogSeverity.Debug)
                    {
                        Android.Util.Log.Debug(_consoleTag, fullMessage);
                    }
                    else if (level == LogSeverity.Info)
                    {
                        Android.Util.Log.Info(_consoleTag, fullMessage);
                    }
                    else if (level == LogSeverity.Warn)
                    {
                        Android.Util.Log.Warn(_consoleTag, fullMessage);
                    }
                    else
                    {
                        Android.Util.Log.Error(_consoleTag, fullMessage);
                    }
                }
                catch (Exception)
                {
                    // Never throw from logging console writes
                }
            }



            // File
            if (_writeToFile && level >= _minFileLevel)
            {
                try
                {
                    lock (_sync)
                    {
                        // Rotate before writing to ensure this entry goes to the fresh file
                        RotateIfNeeded();

                        // The file is opened per entry in append mode, so each line is on disk
                        // once this block ends; FileShare.Read lets other readers open the file
                        // meanwhile.
                        using (var stream = new FileStream(_logFilePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                        using (var writer = new StreamWriter(stream, Encoding.UTF8))
                        {
                            writer.WriteLine(fullMessage);
                            writer.Flush();
                        }
                    }
                }
                catch (Exception)
                {
                    // Never throw from logging file writes
                }
            }
        }

        private static void RotateIfNeeded()
        {
            // A zero limit, from Initialize clamping or an explicit 0, disables rotation entirely.
            if (_maxFileBytes <= 0) return;

            try
            {
                if (!string.IsNullOrEmpty(_logFilePath) && File.Exists(_logFilePath))
                {
                    var fi = new FileInfo(_logFilePath);
                    // Strictly greater, and checked before appending: a file of exactly
                    // _maxFileBytes is not rotated, so it can exceed the limit by one entry before
                    // the next write rotates it.
                    if (fi.Length > _maxFileBytes)
                    {
                        // Simple roll: app.log.3 -> remove, app.log.2 -> app.log.3, app.log.1 -> app.log.2, app.log -> app.log.1
                        try
                        {
                            // Walks from the highest archive down so each move targets a slot
                            // already emptied; with _maxArchives 3, .3 is deleted, .2 moves to .3
                            // and .1 to .2, while with 0 the loop does nothing.
                            for (int i = _maxArchives; i >= 1; i--)
                            {
                                var src = _logFilePath + "." + i.ToString();
                                if (File.Exists(src))
                                {
                                    if (i == _maxArchives)
                                    {
                                        File.Delete(src);
                                    }
                                    else
                                    {
                                        var dest = _logFilePath + "." + (i + 1).ToString();
                                        // File.Move throws when the destination exists, so any
                                        // file already in the target slot is removed first.
                                        if (File.Exists(dest)) File.Delete(dest);
                                        File.Move(src, dest);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Ignore archive shifting errors
                        }

                        // Runs in its own try so the current file is still renamed if shifting
                        // failed; a leftover .1 is deleted first because File.Move does not
                        // overwrite. If this move fails, writing continues into the oversized file
                        // and rotation is attempted again on the next write.
                        try
                        {
                            // Rename current -> current.1 (replace if exists)
                            var firstArchive = _logFilePath + ".1";
                            if (File.Exists(firstArchive)) File.Delete(firstArchive);
                            File.Move(_logFilePath, firstArchive);
                        }
                        catch (Exception)
                        {
                            // Ignore file move/rename errors during rotation
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Never throw from rotation
            }
        }



        /// <summary>
        /// Any value other than the five named levels maps to FATAL.
        /// </summary>
        private static string LevelToText(LogSeverity level)
        {
            if (level == LogSeverity.Trace)
                return "TRACE";

            if (level == LogSeverity.Debug)
                return "DEBUG";

            if (level == LogSeverity.Info)
                return "INFO";

            if (level == LogSeverity.Warn)
                return "WARN";

            if (level == LogSeverity.Error)
                return "ERROR";

            return "FATAL";
        }



        private static string BuildLogLine<T>(T caller, string message, string callerFunction)
        {
            var sb = new StringBuilder();



            try
            {
                // A Type caller names that type; any other caller names its runtime type, and
                // Type.Name carries no namespace. A null reference caller makes GetType throw, so
                // the catch yields only the error text and the message is dropped.
                var type = caller as Type;
                string typeName = type != null ? type.Name : caller.GetType().Name;

                sb.Append(" ");
                sb.Append(typeName);

                // callerFunction and message are each skipped when blank, so Trace with no message
                // gives just " Type.Member".
                if (!string.IsNullOrWhiteSpace(callerFunction))
                {
                    sb.Append(".");
                    sb.Append(callerFunction);
                }

                if (!string.IsNullOrWhiteSpace(message))
                {
                    sb.Append(": ");
                    sb.Append(message);
                }
            }
            catch (Exception ex)
            {
                sb.Append(" BuildLogLineError: ");
                sb.Append(ex.ToString());
            }



            return sb.ToString();
        }



        /// <summary>
        /// Null until Initialize reaches the path assignment.
        /// </summary>
        public static string CurrentLogFilePath
        {
            get { return _logFilePath; }
        }
    }
}
