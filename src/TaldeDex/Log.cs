using UnityEngine;
using Fabric.Crashlytics;

namespace TaldeDex {

    /*
     * This is a extremelly simple logger. Its only advantages over the builtin Unity one:
     *
     * - printf style formatting (i.e. uses String.Format with params instead of "val" + "val2" style concatenation)
     * - messages are also sent to the Crashlytics log
     */
    class Log {
        /// <summary>
        /// Levels are ordered; a message shows when the current level is at or above its own level.
        /// </summary>
        public enum LogLevel {
            NONE    = 0,
            ERROR   = 1,
            WARNING = 2,
            INFO    = 3,
            DEBUG   = 4,
            TRACE   = 5
        }

        private const LogLevel initialLogLevel = LogLevel.INFO;

        /// <summary>
        /// The level can be overridden remotely through the static-param processing in the static
        /// constructor.
        /// </summary>
        [GameDesignParam("DEBUG", "", Help = "Debug logging level (Error, Warning, Info, Trace).")]
        private static LogLevel currentLevel;

        static Log()
        {
            // The default is set before remote params run, so a remote value wins.
            currentLevel = initialLogLevel;
            RemoteGameDesign.ProcessStaticParams(typeof(Log));
        }

        public static LogLevel Level {
            get { return currentLevel; }
            private set { currentLevel = value; }
        }

        //emit an error log.
        //  usage: Log.e ("The number is: {0}", number);
        public static void e(string fmt, params object[] vals) {
            string str = string.Format(fmt, vals);
            // Every message goes to Crashlytics whatever the level; only console output is
            // filtered. String.Format throws on a bad format string.
            Crashlytics.Log(str);
            if (Level >= LogLevel.ERROR) Debug.LogError(str);
        }

        public static void e(string fmt, Object obj, params object[] vals) {
            // The format uses only vals; obj is passed to Unity as the context object.
            string str = string.Format(fmt, vals);
            Crashlytics.Log(str);
            if (Level >= LogLevel.ERROR) Debug.LogError(str, obj);
        }

        //emit a warning log.
        //  usage: Log.w ("Warning message");
        public static void w(string fmt, params object[] vals) {
            string str = string.Format(fmt, vals);
            Crashlytics.Log(str);
            if (Level >= LogLevel.WARNING) Debug.LogWarning(str);
        }

        public static void w(string fmt, Object obj, params object[] vals) {
            string str = string.Format(fmt, vals);
            Crashlytics.Log(str);
            if (Level >= LogLevel.WARNING) Debug.LogWarning(str, obj);
        }

        //emit an info log.
        //  usage: Log.i ("This is an info message.");
        public static void i(string fmt, params object[] vals) {
            string str = string.Format(fmt, vals);
            Crashlytics.Log(str);
            if (Level >= LogLevel.INFO) Debug.Log(str);
        }

        public static void i(string fmt, Object obj, params object[] vals) {
            string str = string.Format(fmt, vals);
            Crashlytics.Log(str);
            if (Level >= LogLevel.INFO) Debug.Log(str, obj);
        }

        //emit a debug log.
        //  usage: Log.d ("Now the number is: {0}", number);
        public static void d(string fmt, params object[] vals) {
            string str = string.Format(fmt, vals);
            Crashlytics.Log(str);
            if (Level >= LogLevel.DEBUG) Debug.Log(str);
        }

        public static void d(string fmt, Object obj, params object[] vals) {
            string str = string.Format(fmt, vals);
            Crashlytics.Log(str);
            if (Level >= LogLevel.DEBUG) Debug.Log(str, obj);
        }

        //emit a trace log.
        //  usage: Log.t ("x = {0}", x);
        public static void t(string fmt, params object[] vals) {
            // Trace output skips Crashlytics and is written as a warning, only at TRACE level.
            if (Level < LogLevel.TRACE) return;
            Debug.LogWarning(string.Format(fmt, vals));
        }

        public static void t(string fmt, Object obj, params object[] vals) {
            if (Level < LogLevel.TRACE) return;
            Debug.LogWarning(string.Format(fmt, vals), obj);
        }

        public static void t(object msg) {
            if (Level < LogLevel.TRACE) return;
            Debug.LogWarning(msg);
        }

        public static void t(object msg, Object obj) {
            if (Level < LogLevel.TRACE) return;
            Debug.LogWarning(msg, obj);
        }
    }
}
