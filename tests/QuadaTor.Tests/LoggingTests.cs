/*
 * Tests Settings as read from the settings.xml beside the library, the file output of Log, and
 * three parts that write through NLog: StringLog, ByteConvert.LogBytes and
 * ScUtility.LogStringListToString. Capture replaces NLog's global configuration with one memory
 * target, so the output of each test can be compared line by line. The tests run in the "NLog"
 * collection so that two of them never change that global state at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace MidaRo.QuadaTor.Tests
{
    /// <summary>Settings, Log and the parts that write through NLog, whose configuration is global.</summary>
    [Collection("NLog")]
    public class LoggingTests
    {
        /// <summary>
        /// Ends with a separator, the form in which Settings reports its paths.
        /// </summary>
        static readonly string AssemblyFolder = Path.GetDirectoryName(typeof(Settings).Assembly.Location) + Path.DirectorySeparatorChar;

        /// <summary>Sends aLibraryLogger at Trace, and the logger "caller" at Info and up, to one MemoryTarget.</summary>
        static MemoryTarget Capture(string aLibraryLogger)
        {
            // The layout puts logger name, level and message on every line, so an assertion can
            // check all three.
            MemoryTarget target = new MemoryTarget("mem") { Layout = "${logger}|${level}|${message}" };
            LoggingConfiguration config = new LoggingConfiguration();
            // Messages sent through "caller" below Info are dropped by this rule; the StringLog
            // test depends on this.
            config.AddRule(LogLevel.Info, LogLevel.Fatal, target, "caller");
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, target, aLibraryLogger);
            LogManager.Configuration = config;
            return target;
        }

        [Fact]
        public void SettingsReadTheShippedFile()
        {
            Assert.Equal(Settings.ERROR_STATE.NONE, Settings.ErrorState);
            // These values come from the settings.xml copied next to the test assembly.
            Assert.Equal(60, Settings.General.fps);
            Assert.Equal("VERBOSE", Settings.Logging.Level);
            Assert.Equal(AssemblyFolder, Settings.Paths.SettingsPath);
            Assert.Equal(AssemblyFolder + "logs/", Settings.Logging.Path);
        }

        [Fact]
        public void SettingsReportAFileThatCannotBeRead()
        {
            // A copy of the library in its own folder and load context runs the static
            // constructor again, against a broken settings.xml beside it.
            string dir = Path.Combine(Path.GetTempPath(), "quadator-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            // Settings reads its file during static construction, so only a second copy of the
            // type in its own context can read a different file.
            File.Copy(typeof(Settings).Assembly.Location, Path.Combine(dir, "QuadaTor.dll"));
            File.WriteAllText(Path.Combine(dir, "settings.xml"), "<Settings><LogPath>logs/</LogPath><Logg");
            AssemblyLoadContext context = new AssemblyLoadContext("settings", true);
            Type settings = context.LoadFromAssemblyPath(Path.Combine(dir, "QuadaTor.dll")).GetType(typeof(Settings).FullName);
            // The copy is a different type from the test's Settings, so its state is read by
            // reflection.
            Assert.Equal("UNKOWN_ERROR", settings.GetProperty("ErrorState").GetValue(null).ToString());
            // The context was created as collectible, so it can be unloaded here.
            context.Unload();
        }

        [Fact]
        public void LogWritesStampedIndentedLinesToTheLogFile()
        {
            string text = "line " + Guid.NewGuid();
            // Write and WriteLine join into a single line, stamped once with date, time and
            // milliseconds and followed by two tabs.
            Log.Write("first half, ");
            Log.WriteLine(text);
            // Indent adds one more tab to the lines that follow.
            Log.Indent();
            Log.WriteLine("indented " + text);
            Log.Unindent();

            string[] lines = File.ReadAllLines(Settings.Logging.Path + "log.txt");
            string line = lines.Single(l => l.EndsWith("first half, " + text));
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}\t\tfirst half, ", line);
            Assert.Contains(lines, l => l.EndsWith("\t\t\tindented " + text));
            string all = string.Join("", Directory.GetFiles(Settings.Logging.Path, "*.txt").Select(File.ReadAllText));
            // Some .txt file in the log folder must hold the line written when a run starts.
            Assert.Contains("\tBEGIN NEW BINARY EXECUTION", all);
        }

        [Fact]
        public void LogFiltersByLevelAndTakesAFileNameForOneCall()
        {
            string text = Guid.NewGuid().ToString();
            // MODERATE lets MODERATE and TERSE messages through and filters out VERBOSE ones.
            Log.DebugLevel = Log.DEBUG_LEVEL.MODERATE;
            try
            {
                Log.WriteLine("verbose " + text, Log.DEBUG_LEVEL.VERBOSE);
                Log.WriteLine("moderate " + text, Log.DEBUG_LEVEL.MODERATE);
                Log.WriteLine("terse " + text, Log.DEBUG_LEVEL.TERSE);
                // A file name passed with the call sends that one line to other.txt; the next
                // plain call goes back to log.txt.
                Log.WriteLine("other " + text, "other.txt");
                Log.WriteLine("after " + text);
                // A line that fails the level filter is written to neither file.
                Log.WriteLine("filtered " + text, Log.DEBUG_LEVEL.VERBOSE, "other.txt");
                Log.WriteLine("after filtered " + text);
                // OFF drops even a call that names a file.
                Log.DebugLevel = Log.DEBUG_LEVEL.OFF;
                Log.WriteLine("off " + text, "other.txt");
                Log.DebugLevel = Log.DEBUG_LEVEL.MODERATE;
                Log.WriteLine("after off " + text);
                // A write that fails (the folder lies under a file) is dropped, not thrown.
                Log.BasePath = Path.GetTempFileName() + "/logs/";
                Log.WriteLine("lost " + text);
            }
            finally
            {
                // Log's level and path are shared state, so they are put back even when a step
                // above throws.
                Log.DebugLevel = Log.DEBUG_LEVEL.VERBOSE;
                Log.BasePath = Settings.Logging.Path;
            }

            string log = File.ReadAllText(Settings.Logging.Path + "log.txt");
            string other = File.ReadAllText(Settings.Logging.Path + "other.txt");
            Assert.DoesNotContain("verbose " + text, log);
            Assert.Contains("moderate " + text, log);
            Assert.Contains("terse " + text, log);
            Assert.Contains("other " + text, other);
            Assert.DoesNotContain("other " + text, log);
            Assert.Contains("after " + text, log);
            Assert.Contains("after filtered " + text, log);
            Assert.Contains("after off " + text, log);
            // The leading tab stops this from matching the "after off" line.
            Assert.DoesNotContain("\toff " + text, log + other);
            Assert.DoesNotContain("filtered " + text, other);
        }

        [Fact]
        public void StringLogWritesThroughTheCallersLogger()
        {
            MemoryTarget target = Capture(typeof(StringLog).FullName);
            StringLog log = new StringLog();
            log.Record("kept info", LogLevel.Info);
            log.Record("dropped debug", LogLevel.Debug);
            log.Record("kept error", LogLevel.Error);
            log.Record("kept fatal", LogLevel.Fatal);
            // Records are held until Write, which sends them through the logger it is given.
            log.Write(LogManager.GetLogger("caller"));

            // Three lines, because the Debug record falls below the Info rule for "caller".
            Assert.Equal(3, target.Logs.Count);
            Assert.Matches(@"^caller\|Info\| - \d\d:\d\d\.\d{3}\] kept info$", target.Logs[0]);
            Assert.EndsWith("] kept error", target.Logs[1]);
            Assert.EndsWith("] kept fatal", target.Logs[2]);
        }

        [Fact]
        public void LogBytesWritesTenBytesALine()
        {
            MemoryTarget target = Capture(typeof(ByteConvert).FullName);
            // Bytes 60 to 84, with byte 1 set to 7 so that it shows as '.' in the text column.
            byte[] buffer = Enumerable.Range(60, 25).Select(i => (byte)i).ToArray();
            buffer[1] = 7;
            ByteConvert.LogBytes(LogLevel.Debug, buffer, 25, 2);

            // One header line, then rows of 10, 10 and 5 bytes.
            Assert.Equal(4, target.Logs.Count);
            Assert.Equal("MidaRo.QuadaTor.ByteConvert|Debug|  LogBytes: buffer length=25", target.Logs[0]);
            Assert.Equal("MidaRo.QuadaTor.ByteConvert|Debug|        3c  07  3e  3f  40  41  42  43  44  45            <.>?@ABCDE", target.Logs[1]);
            // The last row is padded so that its text column lines up with the full rows.
            Assert.EndsWith("|        50  51  52  53  54                                PQRST", target.Logs[3]);

            target.Logs.Clear();
            // A null buffer gives a single Error line and no rows.
            ByteConvert.LogBytes(LogLevel.Debug, null, 3);
            Assert.Equal("MidaRo.QuadaTor.ByteConvert|Error|LogBytes: invalid buffer or len argument", target.Logs.Single());
        }

        [Fact]
        public void LogStringListToStringListsEntriesOrNothingWhenFiltered()
        {
            Capture(typeof(ScUtility).FullName);
            List<string> list = Globals.CreateStringList("one", "");
            // Each entry is listed with its index, its text in quotes and its length, on lines
            // ending in CRLF.
            Assert.Equal("> hdr (Cnt=2)\r\n>    [0]: 'one' (3)\r\n>    [1]: '' (0)\r\n",
                ScUtility.LogStringListToString(LogManager.GetLogger("caller"), LogLevel.Info, ">", " hdr", list));
            // Below the logger's enabled level the method returns an empty string.
            Assert.Equal("", ScUtility.LogStringListToString(LogManager.GetLogger("caller"), LogLevel.Debug, ">", " hdr", list));
        }
    }
}
