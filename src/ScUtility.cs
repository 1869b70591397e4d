/*
 * Static helpers for per-frame input checks and level-gated log formatting. The two mouse methods
 * compare a current snapshot with the one from the previous frame, so the caller must keep the
 * previous state and pass it in. LogStringList builds its text through LogStringListToString,
 * which asks WithinLoggerLevel before doing any formatting work.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NLog;

namespace MidaRo.QuadaTor
{
    public static class ScUtility
    {
        /// <summary>
        /// Only X, Y, the left button and the right button are compared, so a scroll-wheel or
        /// middle-button change alone returns false; any one difference makes the result true.
        /// </summary>
        public static bool MouseStateChanged(MouseState mouseStateCurrent, MouseState mouseStatePrevious)
        {
            bool mouseStateChanged = false;
            if (mouseStateCurrent.X != mouseStatePrevious.X)
            {
                mouseStateChanged = true;
            }
            if (mouseStateCurrent.Y != mouseStatePrevious.Y)
            {
                mouseStateChanged = true;
            }
            if (mouseStateCurrent.LeftButton != mouseStatePrevious.LeftButton)
            {
                mouseStateChanged = true;
            }
            if (mouseStateCurrent.RightButton != mouseStatePrevious.RightButton)
            {
                mouseStateChanged = true;
            }

            return mouseStateChanged;
        }

        /// <summary>
        /// True only on a press edge, Pressed now and Released before, for the left or right
        /// button; a button held over many frames is true for its first frame only, and a release
        /// is never a click.
        /// </summary>
        public static bool MouseWasClicked(MouseState mouseStateCurrent, MouseState mouseStatePrevious)
        {
            if (mouseStateCurrent.LeftButton == ButtonState.Pressed
             && mouseStatePrevious.LeftButton == ButtonState.Released)
            {
                return true;
            }
            if (mouseStateCurrent.RightButton == ButtonState.Pressed
             && mouseStatePrevious.RightButton == ButtonState.Released)
            {
                return true;
            }

            return false;
        }

        public static void LogStringList(Logger logger, LogLevel aLevel, string aIndent, string aHeader, List<string> aString)
        {
            String logString = LogStringListToString(logger, aLevel, aIndent, aHeader, aString);
            logger.Log(aLevel, logString);
        }

        /// <summary>
        /// Example: indent "  ", header "Args" and list ["ab"] give "  Args (Cnt=1)\r\n" then "
        /// [0]: 'ab' (2)\r\n", the count in brackets being each entry's length; a null entry throws
        /// at Length.
        /// </summary>
        public static string LogStringListToString(Logger logger, LogLevel aLevel, string aIndent, string aHeader, List<string> aString)
        {
            // Checked first so that a level the logger would drop costs no loop or string
            // building; the caller then gets an empty string.
            if (!ScUtility.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }

            StringBuilder logString = new StringBuilder();
            logString.Append(aIndent + aHeader + " (Cnt=" + aString.Count + ")\r\n");
            for (int i = 0; i < aString.Count; i++)
            {
                logString.Append(aIndent + "    [" + i + "]: '" + aString[i] + "' (" + aString[i].Length + ")\r\n");
            }
            return logString.ToString();
        }
        
        /// <summary>
        /// Answers whether aLogger writes at aLevel; Off or any other level always returns false.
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
