// Stand-in for Nancy.Hosting.Self 1.x (NancyHost, HostConfiguration): serves a Nancy engine on
// System.Net.HttpListener. A small working replacement written from FENREFEN's callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Nancy.Bootstrapper;

namespace Nancy.Hosting.Self
{
    public class HostConfiguration
    {
        /// <summary>When set, a localhost address is served on every interface ("+").</summary>
        public bool RewriteLocalhost { get; set; } = true;
    }

    public class NancyHost : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly INancyEngine _engine;

        public NancyHost(INancyBootstrapper bootstrapper, HostConfiguration configuration, params Uri[] baseUris)
        {
            _engine = bootstrapper.GetEngine();
            foreach (var uri in baseUris)
            {
                string prefix = uri.ToString();
                _listener.Prefixes.Add(configuration.RewriteLocalhost ? prefix.Replace("//localhost:", "//+:") : prefix);
            }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "NancyHost" }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        /// <summary>
        /// Dispose only closes the listener in this stub, whereas Nancy's NancyHost also stops the
        /// host and disposes the bootstrapper.
        /// </summary>
        public void Dispose()
        {
            _listener.Close();
        }

        void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException)
                {
                    return; // the listener was stopped or closed
                }
                ThreadPool.QueueUserWorkItem(_ => Process(context));
            }
        }

        void Process(HttpListenerContext context)
        {
            try
            {
                var req = context.Request;
                var headers = req.Headers.AllKeys.ToDictionary(k => k, k => (IEnumerable<string>)req.Headers.GetValues(k));
                var request = new Request(req.HttpMethod, new Url(req.Url.ToString()), req.InputStream, headers, "HTTP/" + req.ProtocolVersion);
                var response = _engine.HandleRequest(request).Response;

                var body = new MemoryStream();
                response.Contents(body);
                var resp = context.Response;
                resp.StatusCode = (int)response.StatusCode;
                if (response.ContentType != null)
                    resp.ContentType = response.ContentType;
                foreach (var header in response.Headers)
                    resp.AddHeader(header.Key, header.Value);
                resp.ContentLength64 = body.Length;
                body.WriteTo(resp.OutputStream);
                resp.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("NancyHost: " + ex);
                context.Response.Abort();
            }
        }
    }
}
