/*
 * Buffers messages in memory, each stamped with the minute, second and millisecond it was
 * recorded, and replays them later to a logger chosen at write time. Record appends to two
 * parallel lists and Write walks them in order. Reset replaces both lists and so empties the
 * buffer.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace MidaRo.QuadaTor
{
    public class StringLog
    {
        public const string MS_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";
        public const string MINUTE_FORMAT = "mm:ss.fff";
        /// <summary>
        /// Parallel to mLevelList: entry i here has its level at entry i there, kept in step
        /// because Record adds to both.
        /// </summary>
        List<string> mTheList;
        List<LogLevel> mLevelList;
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public StringLog()
        {
            Reset();
        }

        public void Reset()
        {
            mTheList = new List<string>();
            mLevelList = new List<LogLevel>();
        }

        public void Record(string aMessage, LogLevel aLvl)
        {
            // Example: "go" recorded at 7 minutes 3.25 seconds past the hour is stored as " -
            // 07:03.250] go"; the hour itself is not kept.
            mTheList.Add(" - " + System.DateTime.Now.ToString(MINUTE_FORMAT)  + "] " + aMessage);
            mLevelList.Add(aLvl);
        }

        /// <summary>
        /// Write does not clear the buffer, so calling it twice writes every kept line twice unless
        /// Reset runs between.
        /// </summary>
        public void Write(Logger aLogger)
        {
            // it is send as INFO because all messages are debug / info, now.
            int count = Math.Min(mTheList.Count, mLevelList.Count);
            for (int i = 0; i < count; i++ )
            {
                // Filtering and output both use the logger passed in, always at Info, so the
                // recorded level only decides whether a line is kept.
                if (WithinLoggerLevel(aLogger, mLevelList[i]))
                {
                    aLogger.Info(mTheList[i], mLevelList[i]);
                }
            }
        }

        /// <summary>
        /// Same mapping as ScUtility.WithinLoggerLevel: each of the six levels is checked against
        /// its own enabled flag, and any other level returns false.
        /// </summary>
        public static bool WithinLoggerLevel(NLog.Logger aLogger, NLog.LogLevel aLevel)
        {
            if (aLevel == NLog.LogLevel.Trace && aLogger.IsTraceEnabled)
            {
                return true;
            }
            if (aLevel == NLog.LogLevel.Debug && aLogger.IsDebugEnabled)
            {
                return true;
            }
            if (aLevel == NLog.LogLevel.Info && aLogger.IsInfoEnabled)
            {
                return true;
            }
            if (aLevel == NLog.LogLevel.Warn && aLogger.IsWarnEnabled)
            {
                return true;
            }
            if (aLevel == NLog.LogLevel.Error && aLogger.IsErrorEnabled)
            {
                return true;
            }
            if (aLevel == NLog.LogLevel.Fatal && aLogger.IsFatalEnabled)
            {
                return true;
            }
            return false;
        }
    }
}
