using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using FENREFEN.Server;
using Nancy;
using Nancy.Hosting.Self;
using Xunit;

namespace Tests.Nancy
{
    public class EchoModule : NancyModule
    {
        public EchoModule()
        {
            Get["/echo"] = p => Response.AsText("q=" + Request.Query["name"]);
            Post["/echo"] = p => Response.AsText("f=" + Request.Form["name"]);
            Get["/twice"] = p =>
            {
                new ParamParser(this).Require("n", out int n).ThrowIfErrors();
                return Response.AsText((2 * n).ToString());
            };
        }
    }

    /// <summary>A module served through the program's NancyBootstrapper, ErrorPageHandler and ParamParser.</summary>
    public class NancyHostTests
    {
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static (int, string) Get(string url)
        {
            try
            {
                return (200, new WebClient().DownloadString(url));
            }
            catch (WebException ex)
            {
                var response = (HttpWebResponse)ex.Response;
                return ((int)response.StatusCode, new StreamReader(response.GetResponseStream()).ReadToEnd());
            }
        }

        [Fact]
        public void ServesRoutesQueryFormAndErrorPages()
        {
            string url = $"http://127.0.0.1:{FreePort()}/";
            using (var host = new NancyHost(new NancyBootstrapper(), new HostConfiguration { RewriteLocalhost = false }, new Uri(url)))
            {
                host.Start();
                Assert.Equal((200, "q=a b"), Get(url + "echo?name=a+b"));
                var web = new WebClient();
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                Assert.Equal("f=x&y", web.UploadString(url + "echo", "name=x%26y"));
                Assert.Equal((200, "42"), Get(url + "twice?n=21"));
            }
        }
    }
}
