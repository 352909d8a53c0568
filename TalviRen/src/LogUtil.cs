using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Time;

namespace TalviRen
{
    /// <summary>
    /// Utilty class for using the NLog library
    /// </summary>
    public class LogUtil
    {
        #region Constants, static fields

        /// <summary>
        /// Layout for common logging to file (UTC, level, logger name, exception)
        /// </summary>
        public const string LOG_LAYOUT_UTC_MESSAGE_LEVEL_LOGGER_EXCEPTION = @"${date:universalTime=True:format=yyyy-MM-dd HH\:mm\:ss.ffff} UT (${date:format=HH\:mm} LT) ${message} [${level:uppercase=true}] [${logger}] ${onexception:inner=((EXCEPTION ${exception:format=toString}))}";

        /// <summary>
        /// Similar to existing layout, but with NLog 'message' pretty padded for 'easier' reading.
        /// Also log level instead of whole word, just first letter to conserve chars. Log level same in all outputs.
        /// </summary>
        public const string LOG_LAYOUT_UTC_LT_LVL_MESSAGE_LOGGER_EXCEPTION = @"${date:universalTime=True:format=yyyy-MM-dd HH\:mm\:ss.ffff} UT (${date:format=HH\:mm} LT) [${level:format=FirstCharacter}] ${message}  \t\t[${logger}] ${onexception:inner=${newline}  EXCEPTION((${exception:format=toString}))}";

        /// <summary>
        /// Layout for common logging to file (UTC, local time, level, logger name, exception and the stack trace of the caller)
        /// </summary>
        public const string LOG_LAYOUT_UTC_LT_MESSAGE_LEVEL_LOGGER_EXCEPTION_CALLER = @"${date:universalTime=True:format=yyyy-MM-dd HH\:mm\:ss.ffff} UT (${date:format=HH\:mm} LT) ${message} [${level:uppercase=true}] [${logger}] ${onexception:inner=${newline}  EXCEPTION((${exception:format=toString}))${newline}  CALLER((${stacktrace:format=DetailedFlat:topFrames=999}))}";

        #endregion


        // Use the local accurate time source in all your logging.
        public static void UseAccurateLocalTime()
        {
            // Replaces NLog's process-wide time source, so every ${date} in every target uses it
            // from the next log event on. The accurate source reads the system clock on each event
            // instead of a cached value.
            NLog.Time.TimeSource.Current = new AccurateLocalTimeSource();
        }

        // Use the Universal time accurate time source in all your logging.
        public static void UseAccurateUtcTime()
        {
            // Same as UseAccurateLocalTime but in UTC. Both set the same global, so the last call
            // made wins.
            NLog.Time.TimeSource.Current = new AccurateUtcTimeSource();
        }

        /// <summary>
        /// Sets up the basic NLog to write logging message to the console.  Any existing configuration
        /// will have this target added.
        /// </summary>
        public static void SetupConsoleLogging()
        {
            // Reuses the active configuration so targets and rules that are already set up are
            // kept, and only a new rule is added.
            LoggingConfiguration conf = GetActiveLoggerConfiguration();

            // Simple console output target
            ConsoleTarget consoleTarget = new ConsoleTarget();

            // Format the message simply
            consoleTarget.Layout = @"${date:universalTime=False:format=HH\:mm\:ss.fff K} ${message} ${exception}";

            // "*" with Trace as the minimum level sends every logger at every level to the
            // console. Calling this twice adds a second rule and target, so each message is
            // printed twice.
            LoggingRule consoleLoggingRule = new LoggingRule("*", NLog.LogLevel.Trace, consoleTarget);
            conf.LoggingRules.Add(consoleLoggingRule);

            // Apply this configuration to the NLog package
            LogManager.Configuration = conf;
        }


        /// <summary>
        /// Apply a specific configuration to the current logging configuration available to the NLog library
        /// </summary>
        public static void ApplyLoggerConfiguration(LoggingConfiguration config)
        {
            // Apply this configuration to the program's NLog configuration
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Convenience method that logs all library logging messages to a single log file path
        /// </summary>
        /// <param name="logFilename">Path to log file.  If it is a relative path, it will be made into an absolute path.</param>
        /// <returns>Path to log file</returns>
        public static string LogEverythingToFile(string logFilename)
        {
            // Trace and "*" send every logger at every level to the file. The short overload
            // passes -1, so there is no size roll-over.
            return SetupFileLogging(logFilename, NLog.LogLevel.Trace, "*");
        }


        /// <summary>
        /// Sets up a NLog file logging target that logging patterns direct to.  Any existing configuration
        /// will have this target added.  If the logFilename is a relative path, it is first made into an absolute
        /// path (kind of a relative to absolute path conversion) before being used as the file logging output target.
        /// </summary>
        /// <param name="logFilename">Path of a log file</param>
        /// <param name="logLevel">LogLevel to set the logging target to</param>
        /// <param name="loggerNamePatterns">Typically this is a pattern taking the form of "[A-Z].*"</param>
        /// <returns>Path to log file</returns>
        public static string SetupFileLogging(string logFilename, NLog.LogLevel logLevel, params string[] loggerNamePatterns)
        {
            // -1 for both archive values leaves size archiving off, because of the > 0 check in
            // the overload below.
            SetupFileLogging(logFilename, logLevel, -1, -1, loggerNamePatterns);
            return Path.IsPathRooted(logFilename) ? logFilename : PathUtil.CombinePaths(Paths.ZenbeTroHomeDir, logFilename);
        }

        /// <summary>
        /// Sets up a NLog file logging target that logging patterns direct to.  Any existing configuration
        /// will have this target added. Also causes the log file to be swapped-out once it reaches a
        /// certain filesize, and only a certain number of swap files are maintained.
        /// </summary>
        /// <param name="logFilename">Path of a log file</param>
        /// <param name="logLevel">LogLevel to set the logging target to</param>
        /// <param name="loggerNamePatterns">Typically this is a pattern taking the form of "[A-Z].*"</param>
        /// <returns>The rules added, for RemoveRules</returns>
        public static List<LoggingRule> SetupFileLogging(string logFilename, NLog.LogLevel logLevel, long archiveAboveSizeBytes, int maxArchiveFiles, params string[] loggerNamePatterns)
        {
            LoggingConfiguration conf = GetActiveLoggerConfiguration();

            // Logging-to-file target
            // ========================================================
            FileTarget fileTarget = new FileTarget();

            // Relative paths resolve against Paths.ZenbeTroHomeDir rather than the working
            // directory. For example, "logs\app.log" becomes ZenbeTroHomeDir\logs\app.log.
            string saveFileName = logFilename;
            if (!Path.IsPathRooted(saveFileName))
                saveFileName = PathUtil.CombinePaths(Paths.ZenbeTroHomeDir, logFilename);

            fileTarget.FileName = saveFileName;


            // This always uses the UTC/level/logger layout. The other layout constants are not
            // applied here.
            fileTarget.Layout = LOG_LAYOUT_UTC_MESSAGE_LEVEL_LOGGER_EXCEPTION;


            // With a size of zero or less, NLog's archive defaults stay in place and
            // maxArchiveFiles is ignored.
            if (archiveAboveSizeBytes > 0)
            {
                fileTarget.ArchiveAboveSize = archiveAboveSizeBytes;
                fileTarget.MaxArchiveFiles = maxArchiveFiles;
            }



            // Keeps the file handle open between writes instead of opening and closing the file
            // for each message.
            fileTarget.KeepFileOpen = true;

            // Every pattern gets its own rule, and all the rules point at the same FileTarget
            // instance. An empty pattern list adds no rule, so nothing reaches the file.
            var rules = new List<LoggingRule>();
            foreach (var loggerNamePattern in loggerNamePatterns)
            {
                LoggingRule loggingRule = new LoggingRule(loggerNamePattern, logLevel, fileTarget);
                conf.LoggingRules.Add(loggingRule);
                rules.Add(loggingRule);
            }

            // Apply this configuration to the NLog package
            LogManager.Configuration = conf;


            return rules;
        }



        /// <summary>
        /// Gets the current NLog configuration, if there is one.  
        /// If there isn't a configuration, creates a new one and returns that
        /// </summary>
        /// <returns></returns>
        /// <summary>
        /// Logs the named loggers (minLogLevel and up) to logFile, archived above bufferSize bytes;
        /// archives older than keepDays days are deleted. Returns the rules added, for RemoveRules.
        /// </summary>
        public static List<LoggingRule> SetupFileLogging(string logFile, NLog.LogLevel minLogLevel, long bufferSize, long keepDays, params string[] loggerNames)
        {
            var rules = SetupFileLogging(logFile, minLogLevel, bufferSize, -1, loggerNames);
            foreach (var rule in rules)
            {
                ((FileTarget)rule.Targets[0]).MaxArchiveDays = (int)keepDays;
            }
            return rules;
        }

        /// <summary>Takes rules added by SetupFileLogging out of the active configuration.</summary>
        public static void RemoveRules(IEnumerable<LoggingRule> rules)
        {
            LoggingConfiguration conf = GetActiveLoggerConfiguration();
            foreach (var rule in rules)
            {
                conf.LoggingRules.Remove(rule);
            }
            LogManager.Configuration = conf;
        }

        public static LoggingConfiguration GetActiveLoggerConfiguration()
        {
            LoggingConfiguration conf;

            // Callers edit the returned object and must assign it back to
            // LogManager.Configuration. A newly created one is not active until then.
            if (LogManager.Configuration == null)
            {
                conf = new LoggingConfiguration();
            }
            else
            {
                conf = LogManager.Configuration;
            }
            return conf;
        }

        // Convenience method to report local and UTC time.
        public static void ReportLocalAndUtcTimes(Logger log)
        {
            log.Info("Current local time: " + Timestamp.Now.YearToMillisecond());
            log.Info("Current UTC time: " + Timestamp.UtcNow.YearToMillisecond());
            // The offset is taken for the current moment, so it includes any daylight saving in
            // effect now.
            log.Info("Current UTC offset: " + TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).ToString());
        }


        // Reads the names of all loggers registered with NLog, using reflection on NLog's non-public members.
        public static List<string> GetRegisteredLoggerNames()
        {
            // 1) Reflect/get the static property LogManager.LogFactory
            PropertyInfo factoryProperty = typeof(LogManager).GetProperty(
                             "LogFactory",
                             BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            // Each reflection step returns null instead of throwing, and callers must check for
            // it. The reason goes only to Trace.
            if (factoryProperty == null)
            {
                Trace.WriteLine("ERROR getting LogFactory property");
                return null;
            }
            // LogFactory is static, so no target instance is passed.
            var factory = factoryProperty.GetValue(null, null);
            if (factory == null)
            {
                Trace.WriteLine("ERROR getting LogFactory property value");
                return null;
            }

            // 2) Reflect/get the non-public loggerCache field
            var loggerCacheField = typeof(LogFactory).GetField("loggerCache", BindingFlags.NonPublic | BindingFlags.Instance);
            // The private field name differs between NLog versions, so both known names are tried
            // in turn.
            if (loggerCacheField == null)
            {
                // Try older version that uses different internal variable name: _loggerCache
                loggerCacheField = typeof(LogFactory).GetField("_loggerCache", BindingFlags.NonPublic | BindingFlags.Instance);
                if (loggerCacheField == null)
                {
                    Trace.WriteLine("ERROR getting loggerCache or _loggerCache field");
                    return null;
                }
            }

            var loggerCache = loggerCacheField.GetValue(factory);
            if (loggerCache == null)
            {
                Trace.WriteLine("ERROR getting loggerCache field value");
                return null;
            }
                
            

            // 3) Retrieve the Logger list property from the loggerCache (which is an internal object type)
            var loggersProperty = loggerCache.GetType().GetProperty("Loggers");


            // ================= LISTING OF LOG CATEGORY NAMES ==========================
            List<Logger> registeredLoggers = loggersProperty.GetValue(loggerCache, null) as List<Logger>;

            // The as cast gives null when Loggers is not a List<Logger>. That case is reported the
            // same way as a missing member.
            if (registeredLoggers == null)
            {
                Trace.WriteLine("ERROR getting .Loggers property");
                return null;
            }

            List<string> listOfLoggingCategories = new List<string>();

            foreach (var logCat in registeredLoggers)
                listOfLoggingCategories.Add(logCat.Name);

            return listOfLoggingCategories;
            // ================END OF LISTING OF LOG CATEGORY NAMES=======================
        }
        
    }
}
