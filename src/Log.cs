/*
 * Writes timestamped, tab-indented text to a log file under a base folder, with a level filter and
 * a daily rename of the old file. The static constructor takes the folder and level from Settings,
 * or uses a "logs\\" folder with logging off when Settings reports an error state. The overloads
 * filter by level and may point the shared _fileName at another file for one call. Each then ends
 * in Write(string), which adds the prefix only at the start of a line, appends the text and resets
 * _fileName. All state sits in static fields shared by every caller, so the order of Write,
 * WriteLine, Indent and Unindent calls shapes the output.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace MidaRo.QuadaTor
{
    public static class Log
    {
        #region Constants
        /// <summary>
        /// Default target file, relative to _basePath, and the only file that RecycleFile renames.
        /// </summary>
        private const String FILE_NAME = "log.txt";
        /// <summary>
        /// Timestamp put at the start of each line, from four-digit year down to milliseconds.
        /// </summary>
        public const String MS_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";
        private const String XML_FILE_NAME = "debug.xml";
        #endregion

        #region Locals
        /// <summary>
        /// Number of tabs put after the timestamp. Indent raises it, and so does the first enabled
        /// Write of the run. Unindent lowers it, never below zero.
        /// </summary>
        private static int _indents = 0;
        /// <summary>
        /// True when the next text begins a line and so needs the timestamp and tabs. Write clears
        /// it and WriteLine sets it again.
        /// </summary>
        private static bool _isNewLine = true;
        /// <summary>
        /// Target file for the current call only: every path puts it back to FILE_NAME afterwards.
        /// An empty string makes Write skip the append.
        /// </summary>
        private static string _fileName = Log.FILE_NAME;
        private static DEBUG_LEVEL _debugLevel;
        private static string _basePath;
        /// <summary>
        /// Stays true until the first enabled Write, which writes the start banner.
        /// </summary>
        private static bool _isNewExecution = true;
        /// <summary>
        /// Day of month at the last recycle check. Days run 1 to 31, so the starting 0 makes the
        /// first RecycleFile call rename any existing log.
        /// </summary>
        private static int _recycleDay = 0;
        #endregion

        #region Enums
        /// <summary>
        /// Ordered from least to most output. A message passes the level filter when its level is
        /// less than or equal to the current one: at MODERATE, TERSE (0) and MODERATE (1) pass and
        /// VERBOSE (2) does not. OFF passes the filter, but Write(string) then drops the text.
        /// </summary>
        public enum DEBUG_LEVEL
        {
            TERSE,
            MODERATE,
            VERBOSE,
            OFF
        }
        #endregion

        #region Accessors/Modifiers
        public static DEBUG_LEVEL DebugLevel
        {
            get { return _debugLevel; }
            set { _debugLevel = value; }
        }

        public static string BasePath
        {
            get { return _basePath; }
            set { _basePath = value; }
        }
        #endregion

        #region Constructors
        static Log()
        {
            if (Settings.ErrorState != Settings.ERROR_STATE.NONE)
            {
                _basePath = "logs\\";
                _debugLevel = Log.DEBUG_LEVEL.OFF;
            }
            else
            {
                _basePath = Settings.Logging.Path;
                _debugLevel = ConvertLoggingLevelToEnum(Settings.Logging.Level);
            }
            // A log file that cannot be renamed, for example one held open by another running
            // instance, is kept and appended to, so the type still loads.
            try
            {
                RecycleFile();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs when the day of month changes. It renames the existing default log to a timestamped
        /// name, so the next append starts a fresh log.txt.
        /// </summary>
        private static void RecycleFile()
        {
            if (_recycleDay != DateTime.Now.Day)
            {
                _recycleDay = DateTime.Now.Day;
                if (File.Exists(_basePath + FILE_NAME))
                {
                    // The new name has the form basePath + "yyyyMMdd_HHmmss_fff_log.txt", built by
                    // GetDateTimeString.
                    File.Move(_basePath + FILE_NAME, _basePath + GetDateTimeString(DateTime.Now) + "_log.txt");
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each Write already appends and closes the file through File.AppendAllText, so nothing is
        /// held here to push out.
        /// </summary>
        public static void Flush()
        {
        }

        public static void Write(string debugText)
        {
            // This just to avoid blowing up if logging blows up
            try
            {
                if (_debugLevel != Log.DEBUG_LEVEL.OFF)
                {
                    // The first write of the run puts a banner in the default file. The requested
                    // file name is saved and restored around that WriteLine. Clearing the flag
                    // first stops the nested call from recursing.
                    if (_isNewExecution)
                    {
                        string tempFileName = _fileName;
                        _isNewExecution = false;
                        _fileName = Log.FILE_NAME;
                        WriteLine("BEGIN NEW BINARY EXECUTION");
                        _fileName = tempFileName;
                        _indents++;
                    }
                    // Example: with _indents 2 and text "x" at the start of a line, the result is
                    // the timestamp, a tab, then two more tabs and "x". Text that continues a line
                    // gets no prefix.
                    string txt = debugText;
                    if (_isNewLine)
                    {
                        for (int index = 0; index < _indents; ++index)
                            txt = "\t" + txt;
                        txt = DateTime.Now.ToString(MS_DATE_FORMAT) + "\t" + txt;
                    }
                    if (!Directory.Exists(_basePath))
                    {
                        Directory.CreateDirectory(_basePath);
                    }
                    // Called before each append, so the first write after the day changes rotates
                    // the old file before the new text lands.
                    RecycleFile();
                    if (_fileName != "")
                    {
                        File.AppendAllText(_basePath + _fileName, txt);
                    }
                    _isNewLine = false;
                    // Putting the name back here means a redirect by the overloads lasts for one
                    // write only.
                    _fileName = Log.FILE_NAME;
                }
            }
            catch (Exception ex)
            {
                // If there's a problem, just log to windows events. Where that fails too (no rights
                // to create the source, or no event log on this platform) the message is dropped.
                try
                {
                    using EventLog evLog = new EventLog();
                    String source = "MyLogs";
                    if (!EventLog.SourceExists(source))
                    {
                        EventLog.CreateEventSource(source, "Application");
                    }
                    evLog.Source = source;
                    evLog.WriteEntry("Log.Write threw exception " + ex + ", debugText='" + debugText + "'", EventLogEntryType.Error);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void Write(string debugText, DEBUG_LEVEL debugLevel)
        {
            if (debugLevel <= _debugLevel)
                Log.Write(debugText);
        }

        /// <summary>
        /// A null fileName keeps the current target. The reset after the call matters when the
        /// level filter skips Write, which would otherwise leave the redirect in place for the next
        /// call.
        /// </summary>
        public static void Write(string debugText, DEBUG_LEVEL debugLevel, string fileName)
        {
            if (fileName != null)
                _fileName = fileName;
            Log.Write(debugText, debugLevel);
            _fileName = Log.FILE_NAME;
        }

        public static void Write(string debugText, string fileName)
        {
            if (fileName != null)
                _fileName = fileName;
            Log.Write(debugText);
            _fileName = Log.FILE_NAME;
        }

        /// <summary>
        /// The text gets a prefix only if the previous write ended a line. The flag is set after
        /// the write, so the next call starts a new, prefixed line.
        /// </summary>
        public static void WriteLine(string debugText)
        {
            Log.Write(debugText + "\r\n");
            _isNewLine = true;
        }

        public static void WriteLine(string debugText, DEBUG_LEVEL debugLevel)
        {
            if (debugLevel <= _debugLevel)
                Log.WriteLine(debugText);
        }

        public static void WriteLine(string debugText, DEBUG_LEVEL debugLevel, string fileName)
        {
            if (fileName != null)
                _fileName = fileName;
            Log.WriteLine(debugText, debugLevel);
            _fileName = Log.FILE_NAME;
        }

        public static void WriteLine(string debugText, string fileName)
        {
            if (fileName != null)
                _fileName = fileName;
            Log.WriteLine(debugText);
            _fileName = Log.FILE_NAME;
        }

        public static void Indent()
        {
            _indents++;
        }

        public static void Unindent()
        {
            if (_indents > 0)
                _indents--;
        }

        /// <summary>
        /// Matching ignores case through ToUpper. Any other value, including an empty string, gives
        /// OFF.
        /// </summary>
        private static DEBUG_LEVEL ConvertLoggingLevelToEnum(string settingValue)
        {
            DEBUG_LEVEL level = DEBUG_LEVEL.OFF;

            switch (settingValue.ToUpper())
            {
                case "VERBOSE":
                    level = DEBUG_LEVEL.VERBOSE;
                    break;

                case "MODERATE":
                    level = DEBUG_LEVEL.MODERATE;
                    break;

                case "TERSE":
                    level = DEBUG_LEVEL.TERSE;
                    break;
            }

            return level;
        }

        /// <summary>
        /// Builds yyyyMMdd_HHmmss_fff with zero padding. Example: hour 7, minute 5, second 30,
        /// millisecond 42 gives "_070530_042" after the date part.
        /// </summary>
        private static String GetDateTimeString(DateTime dtDateTime)
        {
            String resStr = "" + dtDateTime.Year;
            resStr += (dtDateTime.Month < 10) ? ("0" + dtDateTime.Month) : ("" + dtDateTime.Month);
            resStr += (dtDateTime.Day < 10) ? ("0" + dtDateTime.Day) : ("" + dtDateTime.Day);

            resStr += "_" + ((dtDateTime.Hour < 10) ? ("0" + dtDateTime.Hour) : ("" + dtDateTime.Hour));
            resStr += (dtDateTime.Minute < 10) ? ("0" + dtDateTime.Minute) : ("" + dtDateTime.Minute);
            resStr += (dtDateTime.Second < 10) ? ("0" + dtDateTime.Second) : ("" + dtDateTime.Second);
            if (dtDateTime.Millisecond < 10)
                resStr += "_00" + dtDateTime.Millisecond;
            else if (dtDateTime.Millisecond < 100)
                resStr += "_0" + dtDateTime.Millisecond;
            else
                resStr += "_" + dtDateTime.Millisecond;

            return resStr;
        }
        #endregion
    }
}
