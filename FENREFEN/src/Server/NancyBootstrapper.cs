/*
 * Sets up Nancy for the HTTP server: at startup it creates a dedicated logger and log file, then
 * adds pipeline hooks that log every request before and after handling and turn errors into
 * responses. A ParamParserException becomes a 400 reply whose body is the exception message and is
 * not logged; any other exception is logged at Error level and left to Nancy's default error
 * handling. It also supplies the diagnostics settings and a root path under the executable's html
 * folder. The constructor counts instances and writes a Trace error once more than one has been
 * created.
 */
using System.Diagnostics;
using System.IO;
using Nancy;
using Nancy.Bootstrapper;
using NLog;
using System;
using Nancy.Diagnostics;
using Nancy.Responses;
using Nancy.TinyIoc;
using TalviRen;

namespace FENREFEN.Server
{
    public class NancyBootstrapper : DefaultNancyBootstrapper
    {
        Logger _log;
        /// <summary>
        /// Static, so it counts constructions across the whole process; a second instance is
        /// reported on Trace but still created.
        /// </summary>
        private static int _numInstances = 0;

        public NancyBootstrapper()
        {
            lock (this)
            {
                ++_numInstances;
                if (_numInstances > 1)
                    Trace.WriteLine($"ERROR: More than one NancyBootstrapper was created!");
            }
        }


        protected override void ApplicationStartup(TinyIoCContainer container, IPipelines pipelines)
        {
            // Must come before the hooks are added, since each hook writes through _log.
            SetupLogging();
            // Placed at the start of the pipeline so the line is logged ahead of other
            // before-request items; returning null lets Nancy go on to the route.
            pipelines.BeforeRequest.AddItemToStartOfPipeline(ctx =>
            {
                var req = ctx.Request;
                // Trim drops the trailing space left when ProtocolVersion renders as empty.
                string roughLog = $"BeforeRequest: {req.Method} {req.Url} {req.ProtocolVersion}".Trim();
                _log.Debug(roughLog);
                return null;
            });
            pipelines.AfterRequest.AddItemToStartOfPipeline(ctx =>
            {
                var req = ctx.Request;
                string roughLog = $"AfterRequest: {req.Method} {req.Url} {req.ProtocolVersion} Code: {ctx.Response.StatusCode}".Trim();
                _log.Debug(roughLog);
            });
            pipelines.OnError.AddItemToStartOfPipeline((ctx, ex) =>
            {
                switch (ex)
                {
                    // The exception message becomes the body of the 400 reply, matching the errors
                    // the route helpers send.
                    case ParamParserException parseEx:
                        // For a parser exception, we want to give the user a descriptive error
                        return new TextResponse((HttpStatusCode)400, ex.Message);
                    default:
                        _log.Error($"Error processing {ctx.Request.Url}:" + ex.ToString());
                        // Returning null leaves the reply to Nancy's default error handling once
                        // the exception has been logged.
                        return null;
                }
            });
            // The base startup runs after the three hooks are registered.
            base.ApplicationStartup(container, pipelines);
        }

        /// <summary>
        /// HTTP traffic goes to its own file in the logs folder at Trace level; the file is archived
        /// above 50 MB and two archives are kept.
        /// </summary>
        private void SetupLogging()
        {
            // The same name is passed to LogManager and as the file-logging pattern, so this
            // logger's output goes to HTTPServer.txt.
            const string loggerName = "FENREFEN.HTTPServer";
            _log = LogManager.GetLogger(loggerName);

            string loggerPath = Path.Combine(Paths.Fenrefen.Logs, "HTTPServer.txt");
            LogUtil.SetupFileLogging(
                logFilename: loggerPath,
                logLevel: NLog.LogLevel.Trace,
                archiveAboveSizeBytes: 50 * 1000 * 1000,
                maxArchiveFiles: 2,
                loggerNamePatterns: loggerName);
        }

        protected override DiagnosticsConfiguration DiagnosticsConfiguration
        {
            get { return new DiagnosticsConfiguration { Password = null }; }
        }

        /// <summary>
        /// A new provider is returned on each read; each one resolves to the same html folder.
        /// </summary>
        protected override IRootPathProvider RootPathProvider => new NancyRootPathProvider();
    }
}
